/*
 * Three enums with explicit numbers; UNSET is 0, the other enums start at 1.
 */
namespace IxbeVo.Api.Thrift.Logger {
    public enum CollectStatus {
        SET = 1,
        UNSET = 0,
    }
    public enum OSCategory {
        WINPC = 1,
        ANDROID = 2,
        IOS = 3,
    }
    public enum StatusAction {
        HIDDEN = 1,
        SHOW = 2,
        CLOSE = 3,
    }
}
