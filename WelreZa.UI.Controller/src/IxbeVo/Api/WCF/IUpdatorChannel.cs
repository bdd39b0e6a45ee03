/*
 * Declares a single-operation WCF contract that returns application update information on request.
 */
using System.ServiceModel;
using WelreZa.Configuration;

namespace IxbeVo.Api.WCF
{
	[ServiceContract(Namespace = "WelreZa.Channel")]
	public interface IUpdatorChannel
	{
		[OperationContract]
		ApplicationUpdateInfo CheckAppUpdate();
	}
}
