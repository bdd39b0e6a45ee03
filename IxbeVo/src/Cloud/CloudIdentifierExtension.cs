using IxbeVo.Api.Thrift.Cloud;
using WelreZa.SSO;

namespace IxbeVo.Cloud
{
    /// <summary>
    /// Moves between the signed-in account and the identifier every cloud call carries.
    /// </summary>
    public static class CloudIdentifierExtension
    {
        public static Identifier GetCloudIdentifier(this AccountData account)
        {
            return new Identifier { UserId = account.UserID, Token = account.Token, ClientType = ClientType.WinPc };
        }

        public static int ToAccounIdentifier(this Identifier identifier)
        {
            return identifier.UserId;
        }
    }
}
