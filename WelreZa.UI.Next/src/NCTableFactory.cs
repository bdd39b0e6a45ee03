/*
 * Gives static access to the shared color and size table instances.
 */
namespace WelreZa.UI.Next
{
    public static class NCTableFactory
    {
        public static NCColorTable ColorTable { get { return NCColorTable.Instance; } }
        public static NCSizeTable SizeTable { get { return NCSizeTable.Instance; } }
    }
}
