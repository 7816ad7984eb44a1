/*
 * Pushes a fixed set of update files to a device through ControlStb. It first checks that every
 * expected file exists exactly once under the updatefiles folders and that the configured file
 * server answers a HEAD request for each one. It then loads three JSON profiles from disk. Next it
 * deletes every update profile the device reports, and finally it sets certificate, communication
 * profile and update profile in that order. The static folder fields are shared by the check and
 * the loaders, so both see the same files.
 */
using StbVerwaltung.Data.DatenStb;
using StbVerwaltung.DatenJson;
using StbVerwaltung.DatenStb;
using StbVerwaltung.Message;
using StbVerwaltung.Network;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using System.Configuration;
using JSignRoot = StbServiceTool.StbTypes.CertificateProfile;
using JCommProfile = StbServiceTool.StbTypes.CommunicationProfile;
using JUpdateObelisk = StbVerwaltung.Data.DatenStb.UpdateProfile;

namespace StbVerwaltung.Update
{
    public class DeviceUpdateHandler
    {
        /// <summary>
        /// Paths are built once from the application base directory; the stb subfolder holds the
        /// .cms and .deb files, which the file server serves under /stb/.
        /// </summary>
        private static string mainPath = AppDomain.CurrentDomain.BaseDirectory;
		private static DirectoryInfo filesDirectory = new DirectoryInfo(mainPath + @"\updatefiles\");
		private static DirectoryInfo filesDirectoryStb = new DirectoryInfo(mainPath + @"\updatefiles\stb\");

		/// <summary>
		/// Returns one ResultObj with one message per device step; if the file check fails, nothing
		/// is sent to the device and the result holds only the error message.
		/// </summary>
		public ResultObj UpdateDevices(ControlStb ctrStb)
        {
            ResultObj resultObj = new ResultObj();
			ResultObj currentResultObj;
			
			// The check must come first, because each loader indexes the first match of its
			// pattern and throws when no file matches.
			if (checkNecessaryUpdateFiles())
			{
				// All three files are loaded before anything is deleted on the device, so a read
				// or parse error stops the update with the device's profiles untouched.
				JSignRoot signFile = LoadSignRootFromJson();
				JCommProfile commFile = LoadCommProfileFromJson();
				JUpdateObelisk updateFile = LoadUpdateObeliskFromJson();
				
				// Every update profile the device reports is removed before the new one is set;
				// with two profiles present, two delete messages are added.
				foreach (UpdateProfile updateProfile in ctrStb.GetUpdateProfiles())
				{
					currentResultObj = ctrStb.DeleteUpdateProfile(updateProfile.name);
					// Only the first message of each call is kept, and it is always added with the
					// INFO type, whatever the call reported.
					resultObj.AddMessage(currentResultObj.messages[0], Logger.eLoggingType.INFO);
				}
				
				currentResultObj = ctrStb.SetCertificate(signFile);
				resultObj.AddMessage(currentResultObj.messages[0], Logger.eLoggingType.INFO);
				
				// The device in the result is taken from the certificate step, not from the later
				// steps.
				resultObj.device = currentResultObj.device;
				currentResultObj = ctrStb.SetCommunicationProfile(commFile);
				resultObj.AddMessage(currentResultObj.messages[0], Logger.eLoggingType.INFO);
				
				currentResultObj = ctrStb.SetUpdateProfile(updateFile);
				resultObj.AddMessage(currentResultObj.messages[0], Logger.eLoggingType.INFO);
				
				return resultObj;
			}
			
			// A temporary ResultObj carries the error text so it can be added through AddMessage
			// with the ERROR type.
			currentResultObj = new ResultObj();
			currentResultObj.globalMsgType = MType.Error;
			currentResultObj.messages = new List<ResultMessage>();
			currentResultObj.messages.Add(new ResultMessage("Update abgebrochen! Es sind nicht alle Update-Dateien vorhanden und/oder die Updatefile-Struktur ist korrupt! Bitte überprüfen Sie das Update-Verzeichnis!", 1, MType.Error));
			resultObj.AddMessage(currentResultObj.messages[0], Logger.eLoggingType.ERROR);
			
			return resultObj;
		}
		
		/// <summary>
		/// Returns true only when each of twelve patterns matches exactly one local file and the
		/// server answers for every file; zero or two matches of any pattern give false. The
		/// update-standard and manifest JSON files are checked here but not loaded by
		/// UpdateDevices.
		/// </summary>
		public bool checkNecessaryUpdateFiles()
		{
			string createUrlBaseML = "http://"+ConfigurationManager.AppSettings["httpserverAddress"].ToString()+":"+ConfigurationManager.AppSettings["fileserverPort"].ToString()+"/";
			string createUrlBaseCMS = "http://"+ConfigurationManager.AppSettings["httpserverAddress"].ToString()+":"+ConfigurationManager.AppSettings["fileserverPort"].ToString()+"/stb/";
			string signRootML;
			string commProfileML;
			string updateObeliskML;
			string updateStandardML;
			
			string osdManifestObelisk;
			string osdManifestStandard;
			
			string updateManifestObelisk;
			string updateManifestStandard;
			string platformApplication;
			string platformKernel;
			string platformNotifier;
			string platformObelisk;
			
			// Both folders must exist, otherwise GetFiles would throw DirectoryNotFoundException.
			if (!Directory.Exists(filesDirectory.ToString()))
			{
				return false;
			}
			
			if (!Directory.Exists(filesDirectoryStb.ToString()))
			{
				return false;
			}
			
			// The trailing wildcard lets file names carry any suffix; the loaders use the same
			// patterns, so what passes here is what they read.
			FileInfo[] fileSignRootML = filesDirectory.GetFiles("mtg-sign-r*.json");
			FileInfo[] fileCommProfileML = filesDirectory.GetFiles("comm-profil*.json");
			FileInfo[] fileUpdateObeliskML = filesDirectory.GetFiles("update-obelisk*.json");
			FileInfo[] fileUpdateStandardML = filesDirectory.GetFiles("update-standard*.json");
			
			FileInfo[] fileManifestObeliskML = filesDirectory.GetFiles("manifest-obelisk*.json");
			FileInfo[] fileManifestStandardML = filesDirectory.GetFiles("manifest-std*.json");

			FileInfo[] fileManifestObeliskCMS = filesDirectoryStb.GetFiles("manifest-obelisk*.cms");
			FileInfo[] fileManifestStandardCMS = filesDirectoryStb.GetFiles("manifest-std*.cms");
			FileInfo[] fileApplication = filesDirectoryStb.GetFiles("stb-application*.deb");
			FileInfo[] fileKernel = filesDirectoryStb.GetFiles("stb-kernel*.deb");
			FileInfo[] fileNotifier = filesDirectoryStb.GetFiles("stb-notifier*.deb");
			FileInfo[] fileObelisk = filesDirectoryStb.GetFiles("stb-obelisk*.deb");
			
			// Local counts are checked before any HEAD request, and && stops at the first failing
			// server check, so no more requests are sent after a failure.
			if (fileSignRootML.Count() == 1 && fileCommProfileML.Count() == 1 && fileUpdateObeliskML.Count() == 1 && fileUpdateStandardML.Count() == 1 && fileManifestObeliskML.Count() == 1 && fileManifestStandardML.Count() == 1)
			{
				signRootML = createUrlBaseML + fileSignRootML[0].Name;
				commProfileML = createUrlBaseML + fileCommProfileML[0].Name;
				updateObeliskML = createUrlBaseML + fileUpdateObeliskML[0].Name;
				updateStandardML = createUrlBaseML + fileUpdateStandardML[0].Name;
				osdManifestObelisk = createUrlBaseML + fileManifestObeliskML[0].Name;
				osdManifestStandard = createUrlBaseML + fileManifestStandardML[0].Name;
				
				if (checkFileOnFileServer(signRootML) && checkFileOnFileServer(commProfileML) && checkFileOnFileServer(updateObeliskML) && checkFileOnFileServer(updateStandardML) && checkFileOnFileServer(osdManifestObelisk) && checkFileOnFileServer(osdManifestStandard))
				{
					// The .cms and .deb files are counted and requested only after all six JSON
					// files passed on the server.
					if (fileManifestObeliskCMS.Count() == 1 && fileManifestStandardCMS.Count() == 1 && fileApplication.Count() == 1 && fileKernel.Count() == 1 && fileNotifier.Count() == 1 && fileObelisk.Count() == 1)
					{
						updateManifestObelisk = createUrlBaseCMS + fileManifestObeliskCMS[0].Name;
						updateManifestStandard = createUrlBaseCMS + fileManifestStandardCMS[0].Name;
						platformApplication = createUrlBaseCMS + fileApplication[0].Name;
						platformKernel = createUrlBaseCMS + fileKernel[0].Name;
						platformNotifier = createUrlBaseCMS + fileNotifier[0].Name;
						platformObelisk = createUrlBaseCMS + fileObelisk[0].Name;
						
						if (checkFileOnFileServer(updateManifestObelisk) && checkFileOnFileServer(updateManifestStandard) && checkFileOnFileServer(platformApplication) && checkFileOnFileServer(platformKernel) && checkFileOnFileServer(platformNotifier) && checkFileOnFileServer(platformObelisk))
						{
							return true;
						}
						else
						{
							return false;
						}
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
		
		/// <summary>
		/// Sends a HEAD request so the file is not downloaded. A 404, another error status or an
		/// unreachable file server gives false.
		/// </summary>
		public bool checkFileOnFileServer(string url)
		{
			WebRequest request = WebRequest.Create(url);;
			request.Method = "HEAD";
			
			try
			{
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					// Success is judged by the status text rather than the numeric code, so a 200
					// with any description other than OK gives false.
					if (response.StatusDescription == "OK")
					{
						return true;
					}
					else
					{
						return false;
					}
				}
			}
			catch (WebException)
			{
				// GetResponse throws WebException for error status codes and for connection
				// failures; exceptions of any other type are not caught here and reach the caller.
				return false;
			}
		}
		
		/// <summary>
		/// Deserializes the file matching mtg-sign-r*.json. It must run only after
		/// checkNecessaryUpdateFiles passed, since an empty match throws at index 0.
		/// </summary>
		public JSignRoot LoadSignRootFromJson()
		{
			JSignRoot signRootJson = null;
			FileInfo[] fileSignFile = filesDirectory.GetFiles("mtg-sign-r*.json");
			
			// The full path is rebuilt from mainPath and the file's name.
			using(var reader = new StreamReader(mainPath + @"\updatefiles\" + fileSignFile[0].Name))
			{
				// Malformed JSON makes JsonConvert throw, which ends UpdateDevices before any
				// profile is deleted.
				signRootJson = JsonConvert.DeserializeObject<JSignRoot>(reader.ReadToEnd());
			};
			
			return signRootJson;
		}
		
		/// <summary>
		/// Same steps as LoadSignRootFromJson, for the file matching comm-profil*.json.
		/// </summary>
		public JCommProfile LoadCommProfileFromJson()
		{
			JCommProfile commProfileJson = null;
			FileInfo[] fileCommFile = filesDirectory.GetFiles("comm-profil*.json");
			
			using(var reader = new StreamReader(mainPath + @"\updatefiles\" + fileCommFile[0].Name))
			{
				commProfileJson = JsonConvert.DeserializeObject<JCommProfile>(reader.ReadToEnd());
			};
			
			return commProfileJson;
		}
		
		/// <summary>
		/// Same steps as LoadSignRootFromJson, for the file matching update-obelisk*.json, read as
		/// the update profile sent to the device.
		/// </summary>
		public JUpdateObelisk LoadUpdateObeliskFromJson()
		{
			JUpdateObelisk updateObeliskJson = null;
			FileInfo[] fileObeliskFile = filesDirectory.GetFiles("update-obelisk*.json");
			
			using(var reader = new StreamReader(mainPath + @"\updatefiles\" + fileObeliskFile[0].Name))
			{
				updateObeliskJson = JsonConvert.DeserializeObject<JUpdateObelisk>(reader.ReadToEnd());
			};
			
			return updateObeliskJson;
		}


	}
}
