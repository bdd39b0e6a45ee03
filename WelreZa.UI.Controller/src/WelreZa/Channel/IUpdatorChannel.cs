/*
 * Contract through which the application announces that it is closing and asks whether an
 * application update exists.
 */
using System.ServiceModel;

namespace WelreZa.Channel
{
    [ServiceContract(Namespace = "WelreZa.Channel")]
    public interface IUpdatorChannel
    {
        // 通知更新包主程序即将关闭
        // 无论是否成功关闭主程序  通知不可中断, 此时强制关闭更新包
        [OperationContract]
        void NotifyApplicationClosing();

        [OperationContract]
        UpdateInfo CheckAppUpdate();
    }
}
