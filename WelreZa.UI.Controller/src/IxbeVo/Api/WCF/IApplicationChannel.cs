/*
 * Declares the WCF service contract a client uses to ask a running application for its PID, paths,
 * version, temp location and .NET version, fetch site pack details as string pairs, and push
 * update notices or a show request.
 */
using System.Collections.Generic;
using System.ServiceModel;
using IxbeVo.IO;
using WelreZa.Configuration;
using WelreZa.Plugin;
using WelreZa.Download;
using WelreZa.Core.Extension;
using WelreZa.Utilities;
using Ionic.Zip;

namespace IxbeVo.Api.WCF
{
	/// <summary>
	/// Operations are matched by this contract namespace, so the other side must declare the same
	/// string.
	/// </summary>
	[ServiceContract(Namespace = "WelreZa.Channel")]
	public interface IApplicationChannel
	{
		[OperationContract]
		int GetApplicaitonPID();
		[OperationContract]
		string GetApplicationPath();
		[OperationContract]
		string GetApplicationRoot();
		[OperationContract]
		string GetApplicationVersion();
		[OperationContract]
		string GetApplicationTemp();
		[OperationContract]
		string GetDotNetVersion();
		[OperationContract]
		Dictionary<string, string> GetSitePackInfos();
		[OperationContract]
		void NotifyNewApplicationVersion(ApplicationUpdateInfo updateInfo);
		[OperationContract]
		void NotifyNewSitePacks(List<SitePackInfo> sitePackInfos);
		[OperationContract]
		void NotifyUpdateSitePacks(List<SitePackInfo> sitePackInfos);
		[OperationContract]
		void Show();
	}
}
