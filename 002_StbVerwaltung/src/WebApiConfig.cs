/*
 * Registers Web API routing: attribute routes first, then four convention templates that are tried
 * in the order they are added.
 */
using System.Data.SqlClient;
using System.Net.Http;
using System.Web.Http;


namespace StbVerwaltung
{
	public static class WebApiConfig
	{
		public static void Register(HttpConfiguration config)
		{
			#region LicenseCheck
			// The license state is read from LicenseHelper.Instance at startup, before any route
			// is mapped.
			bool licValid = StbVerwaltung.NamespaceLicense.LicenseHelper.Instance.LicenseValid;
			int maxDevice = StbVerwaltung.NamespaceLicense.LicenseHelper.Instance.AllowedDevices;
			#endregion

			config.MapHttpAttributeRoutes();
			
			config.Routes.MapHttpRoute(
				name: "ControllerOnly",
				routeTemplate: "api/{controller}"
			);
			
			// The digits-only constraint sends api/devices/abc past this template to
			// ControllerAndAction, where abc is taken as the action.
			config.Routes.MapHttpRoute(
				name: "ControllerAndId",
				routeTemplate: "api/{controller}/{id}",
				defaults: null,
				constraints: new { id = @"^\d+$" } // Only integers 
			);
			
			// serialNo has no default, so this template matches only paths with all three
			// segments.
			config.Routes.MapHttpRoute(
				name: "ControllerAndActionAndSerialNo",
				routeTemplate: "api/{controller}/{action}/{serialNo}",
				defaults: null
			);
			
			config.Routes.MapHttpRoute(
				name: "ControllerAndAction",
				routeTemplate: "api/{controller}/{action}"
			); 
		}
	}
}
