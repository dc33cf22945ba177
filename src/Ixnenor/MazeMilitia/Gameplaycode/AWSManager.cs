using System.Collections.Generic;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using System.Net.NetworkInformation;
using System.Net;
using Stores;
using Amazon;
using Amazon.Runtime;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync;
using Amazon.CognitoSync.SyncManager;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;


#if UNITY_ANDROID
using GooglePlayGames;
using GooglePlayGames.BasicApi;
#endif

using System;
using UnityToolbag;

using torrelio.ui.mazemilitia;
using Amazon.Lambda;
using Amazon.Lambda.Model;
using Newtonsoft.Json;
using Amazon.Util.Internal.PlatformServices;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
	public class AWSManager : MonoBehaviour {
		#region Objects
		public string identityPoolID;
		CognitoAWSCredentials _credentials;
		CognitoAWSCredentials credentials
		{
			get
			{
				if (_credentials == null)
				{
					_credentials = new CognitoAWSCredentials(identityPoolID, RegionEndpoint.USEast2);
				}
				return _credentials;
			}
		}

		public Dataset playerData;
		[HideInInspector]
		public Dictionary<string, AttributeValue> response;

		INetworkReachability networkReachability;

		public static AWSManager Instance;

		CognitoSyncManager _syncManager;
		CognitoSyncManager syncManager
		{
			get
			{
				if (_syncManager == null)
				{
					_syncManager = new CognitoSyncManager(credentials, new AmazonCognitoSyncConfig { RegionEndpoint = RegionEndpoint.USEast2 });
				}
				return _syncManager;
			}

		}

		
		AmazonDynamoDBClient _dynamoClient;
		public AmazonDynamoDBClient dynamoClient
		{
			get
			{
				if (_dynamoClient == null)
				{
					_dynamoClient = new AmazonDynamoDBClient(credentials, RegionEndpoint.USEast2);
					
				}
				return _dynamoClient;
			}
		}

		AmazonLambdaClient _lambdaClient;
		public AmazonLambdaClient lambdaClient
		{
			get
			{
				if (_lambdaClient == null)
				{
					_lambdaClient = new AmazonLambdaClient(credentials, RegionEndpoint.USEast2);
				}
				return _lambdaClient;

			}
		}
		public Action<string> newUserLoggedIn;
		public Action<string> firstTimeUserLoggedIn;
		public Action<Dataset> newUserDataSynced;

		private Action putCallback;
		private Action<bool> deleteCallback;
		#endregion
		public bool isUserAuthorized = false;
		private void Awake()
		{
			Utility.InitializeSingleton<AWSManager>(ref Instance, this, true);
		}
		void Start()
		{
			UnityInitializer.AttachToGameObject(this.gameObject);
			AWSConfigs.HttpClient = AWSConfigs.HttpClientOption.UnityWebRequest;
			AWSConfigs.LoggingConfig.LogTo = LoggingOptions.None;

			playerData = syncManager.OpenOrCreateDataset("PlayerDatabase");
			RegisterDatasetEvents();
		}

		void OnNewUserLoggedIn(string uid)
		{
			if(newUserLoggedIn != null)
			{
				newUserLoggedIn(uid);
			}
		}

		void OnFirstTimeUserLoggedIn(string uid)
		{
			if (firstTimeUserLoggedIn != null)
			{
				firstTimeUserLoggedIn(uid);

			}
		}

		void OnNewUSerDataSynced(Dataset dataset)
		{
			if (newUserDataSynced != null)
			{
				newUserDataSynced(dataset);

			}
		}
		#region LAMBDA	
		public void FCMRequestViaLambda(string uids, string uname, string data, string title, string body)
		{
			try
			{
				Dictionary<string, string> map = new Dictionary<string, string>();
				map.Add("uid", uids);
				map.Add("data", data);
				map.Add("uname", uname);
				map.Add("title", title);
				map.Add("body", body);
				InvokeRequest invokeRequest = new InvokeRequest()
				{
					FunctionName = "mazemilitiapush",
					Payload = JsonConvert.SerializeObject(map),
					InvocationType = InvocationType.RequestResponse,
				};
				lambdaClient.InvokeAsync(invokeRequest, LambdaResponse);
			}
			catch (AmazonCognitoIdentityException)
			{

				DebugHelper.Log("Amazon Cognito Identity Exception caught");
			}
			catch (AmazonLambdaException)
			{
				DebugHelper.Log("Amazon lambda Exception caught");
			}
			catch (AccessViolationException)
			{
				DebugHelper.Log("Access violation Exception caught");
			}
			catch (AmazonDateTimeUnmarshallingException)
			{
				DebugHelper.Log("AmazonDateTimeUnmarshallingException caught");
			}

			catch (AmazonUnmarshallingException)
			{
				DebugHelper.Log("AmazonDateTimeUnmarshallingException caught");
			}
			catch (HttpListenerException)
			{
				DebugHelper.Log("HttpListener exception caught");
			}
			catch (AmazonServiceException)
			{
				DebugHelper.Log("Amazon Service Exception caught");
			}
			catch (AmazonClientException)
			{
				DebugHelper.Log("Amazon Client Exception caught");
			}
		}
		#endregion

		#region Leaderboard
		public void top10users()
		{
			QueryRequest request = new QueryRequest();
			request.TableName = "leaderboard";
			request.Select = Select.ALL_ATTRIBUTES;
			request.IndexName = "gametitle-kills-index";
			request.KeyConditionExpression = "gametitle = :v_hash and kills > :v_range";
			request.ExpressionAttributeValues = new Dictionary<string, AttributeValue>
			{
				{":v_hash",new AttributeValue() {S = "m"}},
				{":v_range",new AttributeValue() {N = "0"}}
			};
			request.ScanIndexForward = false;
			request.Limit = 10;

			dynamoClient.QueryAsync(request, (result) =>
			{
				if (result.Exception != null)
				{
					DebugHelper.Log(result.Exception.Message);
					return;
				}
				foreach (Dictionary<string, AttributeValue> attributes in result.Response.Items)

				{

					foreach (KeyValuePair<string, AttributeValue> kvp in attributes)

					{
						DebugHelper.Log(kvp.Key + " : " + kvp.Value.S + "\n");

					}

				}
			});
		}
		public void GetGlobalRank()
		{
			QueryRequest request = new QueryRequest();
			request.TableName = "leaderboard";
			request.Select = Select.COUNT;
			request.IndexName = "gametitle-kills-index";
			request.KeyConditionExpression = "gametitle = :v_hash and kills > :v_range";
			request.ExpressionAttributeValues = new Dictionary<string, AttributeValue>
			{
				{":v_hash",new AttributeValue() {S = "m"}},
				{":v_range",new AttributeValue() {N = DataManager.Instance.Gamedata.Kills.ToString()}}
			};

			dynamoClient.QueryAsync(request, (result) =>
			{
				if (result.Exception != null)
				{
					DebugHelper.Log(result.Exception.Message);
					return;
				}
				DataManager.Instance.currentGlobalRank = result.Response.Count + 1;
				DebugHelper.Log("My Rank" + result.Response.Count);
			});
		}

		public void updateLeaderboard(string kills)
		{
			PutItemRequest request = new PutItemRequest();
			request.TableName = "leaderboard";
			request.Item = new Dictionary<string, AttributeValue>
			{
				{"uid",new AttributeValue() {S = SystemInfo.deviceUniqueIdentifier}},
				{"gametitle",new AttributeValue() {S = "m"}},
				{"kills",new AttributeValue() {N = kills}},
			};

			dynamoClient.PutItemAsync(request, (result) =>
			{
				if (result.Exception != null)
				{
					DebugHelper.Log(result.Exception.Message);
					return;
				}
				DebugHelper.Log("leaderboard data inserted");
				DebugHelper.Log("http code " + result.Response.HttpStatusCode);
			});
		}
		public void UpdateStats(string round, string kills, string level, string cash, string gold, string diamond, string gunName)
		{
			PutItemRequest request = new PutItemRequest();
			request.TableName = "statistics";
			request.Item = new Dictionary<string, AttributeValue>
			{
				{"uid",new AttributeValue() {S = SystemInfo.deviceUniqueIdentifier}},
				{"round",new AttributeValue() {N = round}},
				{"kills",new AttributeValue() {N = kills}},
				{"cash",new AttributeValue() {N = cash}},
				{"gold",new AttributeValue() {N = gold}},
				{"diamond",new AttributeValue() {N = diamond}},
				{"level",new AttributeValue() {N = level}},
				{"gun",new AttributeValue() {S = gunName}},
			};
			dynamoClient.PutItemAsync(request, (result) =>
			{
				if (result.Exception != null)
				{
					DebugHelper.Log(result.Exception.Message);
					return;
				}
				if (result.Response.HttpStatusCode == System.Net.HttpStatusCode.OK)
				{
					Debug.Log("Stat data inserted");
					DebugHelper.Log("http code " + result.Response.HttpStatusCode);
				}
				DebugHelper.Log("leaderboard data inserted");
				DebugHelper.Log("http code " + result.Response.HttpStatusCode);
			});
		}
		#endregion
		/// <summary>
		/// Puts the fcm to dynamo database.
		/// </summary>
		/// <param name="uid">Uid.</param>
		/// <param name="token">Token.</param>
		/// <param name="callback">Callback.</param>
		public void PutFcmToDynamoDb(string uid,string token,Action callback = null)
		{
			try
			{
				putCallback = callback;
				PutItemRequest request = new PutItemRequest();
				request.TableName = "fcm";
				request.Item = new Dictionary<string, AttributeValue>
				{
					{"uid",new AttributeValue() {S = uid}},
					{"token",new AttributeValue() {S = token}},
				};
				dynamoClient.PutItemAsync(request,DynamoPutResponse);
			}
			catch (AmazonCognitoIdentityException)
			{

				DebugHelper.Log("Amazon Cognito Identity Exception caught");
			}
			catch (AmazonDynamoDBException)
			{
				DebugHelper.Log("Amazon DynamoDb Exception caught");
			}
			catch (AccessViolationException)
			{
				DebugHelper.Log("Access violation Exception caught");
			}
			catch (AmazonDateTimeUnmarshallingException)
			{
				DebugHelper.Log("AmazonDateTimeUnmarshallingException caught");
			}

			catch (AmazonUnmarshallingException)
			{
				DebugHelper.Log("AmazonDateTimeUnmarshallingException caught");
			}
			catch (HttpListenerException)
			{
				DebugHelper.Log("HttpListener exception caught");
			}
			catch (AmazonServiceException)
			{
				DebugHelper.Log("Amazon Service Exception caught");
			}
			catch (AmazonClientException)
			{
				DebugHelper.Log("Amazon Client Exception caught");
			}
		}
		public void DeleteFcmFromDynamoDb(string uid, string token, Action<bool> callback = null)
		{
			try
			{
				deleteCallback = callback;
				DeleteItemRequest request = new DeleteItemRequest();
				request.TableName = "fcm";
				request.Key = new Dictionary<string, AttributeValue>
				{
					{"uid",new AttributeValue() {S = uid}},
					{"token",new AttributeValue() {S = token}},
				};
				dynamoClient.DeleteItemAsync(request, DynamoDeleteResponse);
			}
			catch (AmazonCognitoIdentityException)
			{

				DebugHelper.Log("Amazon Cognito Identity Exception caught");
				ActionOnExceptionGenerated();
			}
			catch (AmazonDynamoDBException)
			{
				DebugHelper.Log("Amazon DynamoDb Exception caught");
				ActionOnExceptionGenerated();
			}
			catch (AccessViolationException)
			{
				DebugHelper.Log("Access violation Exception caught");
				ActionOnExceptionGenerated();
			}
			catch (AmazonDateTimeUnmarshallingException)
			{
				DebugHelper.Log("AmazonDateTimeUnmarshallingException caught");
				ActionOnExceptionGenerated();
			}

			catch (AmazonUnmarshallingException)
			{
				DebugHelper.Log("AmazonDateTimeUnmarshallingException caught");
				ActionOnExceptionGenerated();
			}
			catch (HttpListenerException)
			{
				DebugHelper.Log("HttpListener exception caught");
				ActionOnExceptionGenerated();
			}
			catch (AmazonServiceException)
			{
				DebugHelper.Log("Amazon Service Exception caught");
				ActionOnExceptionGenerated();
			}
			catch (AmazonClientException)
			{
				DebugHelper.Log("Amazon Client Exception caught");
				ActionOnExceptionGenerated();
			}
		}
		void DynamoDeleteResponse(AmazonServiceResult<DeleteItemRequest,DeleteItemResponse> result)
		{
			if(result.Exception == null)
			{
				if (result.Response.HttpStatusCode == System.Net.HttpStatusCode.OK)
				{
					DebugHelper.Log("fcm data Deleted");
					DebugHelper.Log("http code " + result.Response.HttpStatusCode);
				}
				if (deleteCallback != null)
				{
					deleteCallback(result.Response.HttpStatusCode == System.Net.HttpStatusCode.OK);
				}
			}
			else
			{
				DebugHelper.Log(result.Exception.Message);
				StartGameUI.Instance.ShowInternetPopup(com.ixnenor.mazemilitia.MyFB.Instance.InitiateLogout);
			}
		}
		void DynamoPutResponse(AmazonServiceResult<PutItemRequest,PutItemResponse> result)
		{
			if(result.Exception == null)
			{
				if (result.Response.HttpStatusCode == System.Net.HttpStatusCode.OK)
				{
					if(putCallback != null)
					{
						putCallback();
					}
					DebugHelper.Log("http code " + result.Response.HttpStatusCode);
				}
			}
			else
			{
				DebugHelper.Log(result.Exception.Message);
				StartGameUI.Instance.ShowInternetPopup(com.ixnenor.mazemilitia.SendToDB.Instance.SendUserDataToServer);
			}
		}

		void LambdaResponse(AmazonServiceResult<InvokeRequest, InvokeResponse> result)
		{

			if (result.Exception == null)
			{
			}
			else
			{
				DebugHelper.Log(result.Exception.Message);
			}

		}

		public void InitCognitoLogin(string uid,string fbToken)
		{
			DebugHelper.Log("UID in AWS : "+uid);
			if (!string.IsNullOrEmpty(uid) && !string.IsNullOrEmpty(fbToken))
			{
				credentials.AddLogin("graph.facebook.com", fbToken);
				string storedUid = playerData.Get("uid");
				if (string.IsNullOrEmpty(storedUid))
				{
					UnregisterDatasetEvents();
					credentials.Clear();
					credentials.AddLogin("graph.facebook.com", fbToken);
					playerData = syncManager.OpenOrCreateDataset("PlayerDatabase");
					RegisterDatasetEvents();
					storedUid = playerData.Get("uid");
				}
				DebugHelper.Log("Credentials : "+credentials);
				
				if(DataManager.Instance.loggedInButNoData)
				{
					CheckForFirstTimeLogin(uid);
					return;
				}
				
				if (!string.IsNullOrEmpty(storedUid) && PlayerPrefs.GetInt("syncSuccess", 0) == 1)
				{
					DebugHelper.Log("Check karo navo nathi ne???");
					ProcessNewLoginRequest(storedUid, uid, fbToken);

				}
				else
				{
					DebugHelper.Log("Are yaar khabar nathi kon che?");
					CheckForFirstTimeLogin(uid);
				}
			}
		}

		void CheckForFirstTimeLogin(string uid)
		{
			// Synchronization is done to get the dataset from cognito server.
			// On Synchronization success callback of this is called to sync the local
			// Dataset with the Cognito Sync datasets.
			// 2 case situation..
			// case 1 : the uid is different from name user stored...
			// Lets say user was logged with noob pack in his 1st account and he
			// also has some local 80K coins.

			// Now he uninstalled game and reinstall and on same device he logged in
			// with facebook and ran game for some time..
			// Now 2 things happen...
			// -> One we detach existing aws data and attach new aws and download ..there his
			// existing 80K coins value  replaced with comming data.
			// -> The other thing is this we only give start pack to that player in case
			// The datset for that uid is not exsisits.
			SynchronizeCognitoData(true, (playerDataSet) =>
			{
				DebugHelper.Log("Uid in check for first time login");
				string storedUid = playerData.Get("uid");
				if (string.IsNullOrEmpty(storedUid) == false
				&& storedUid == uid
				)
				{

					DebugHelper.Log("have khabar padi tu avi gayo cho ekk var");
					DebugHelper.Log("farithi swagat che");
					// This case is fro rainstall..
					OnNewUSerDataSynced(playerDataSet);
					MainMenuManager.Instance.mainMenuHeading.gameObject.SetActive(true);
					MainMenuManager.Instance.CongnitoResetGunSelectNEquipmentPanels();
					StartGameUI.Instance.EnableLoadingScreen(false, null, 0.5f, 0.5f);
					MainMenuManager.Instance.mainMenuHeading.OnEnable();
					DataManager.Instance.LoginReward();
					com.ixnenor.mazemilitia.SendToDB.Instance.SendUserDataToServer();

					isUserAuthorized = true;
					PlayerPrefs.SetInt("syncSuccess", 1);
					try
					{
						MainMenuManager.Instance.profilePanel.playerCognitoIdText.text = credentials.GetIdentityId().Replace("us-east-2:", string.Empty);
					}
					catch
					{
						MainMenuManager.Instance.profilePanel.playerCognitoIdText.text = string.Empty;


					}
				}
				else
				{
					DebugHelper.Log("Maheman avya");
					OnFirstTimeUserLoggedIn(uid);
					// This is a fresh login to the game with new credentials
					// So store the uid
					playerData.Put("uid", uid);
					isUserAuthorized = true;
					PlayerPrefs.SetInt("syncSuccess", 1);
					MainMenuManager.Instance.CongnitoResetGunSelectNEquipmentPanels();
					StartGameUI.Instance.EnableLoadingScreen(false, null, 0.5f, 0.5f);
					MainMenuManager.Instance.mainMenuHeading.OnEnable();
					DataManager.Instance.LoginReward();
					com.ixnenor.mazemilitia.SendToDB.Instance.SendUserDataToServer();
					try
					{
						MainMenuManager.Instance.profilePanel.playerCognitoIdText.text = credentials.GetIdentityId().Replace("us-east-2:", string.Empty);
					}
					catch
					{
						MainMenuManager.Instance.profilePanel.playerCognitoIdText.text = string.Empty;


					}
				}
			}, true);
		}
		void ProcessNewLoginRequest(string storedUid,string uid,string fbToken)
		{
			// Uid is same so the same user is logged in...
			// No need to download the data..
			if (storedUid == uid)
			{
				DebugHelper.Log("Tu to juno cho last time valo");
				isUserAuthorized = true;
				PlayerPrefs.SetInt("syncSuccess", 1);
				StartGameUI.Instance.EnableLoadingScreen(false, null, 0.5f, 0.5f);
				MainMenuManager.Instance.mainMenuHeading.OnEnable();
				DataManager.Instance.LoginReward();
				com.ixnenor.mazemilitia.SendToDB.Instance.SendUserDataToServer();
				com.ixnenor.mazemilitia.MyFB.Instance.GetMyScoreFromFbLeaderboard();
				try
				{
					MainMenuManager.Instance.profilePanel.playerCognitoIdText.text = credentials.GetIdentityId().Replace("us-east-2:", string.Empty);
				}
				catch
				{
					MainMenuManager.Instance.profilePanel.playerCognitoIdText.text = string.Empty;


				}
			}
			else
			{
				// Uid is different so the different user is logged in...
				// Replace old data with the new data..
				// Reset credentials so that amazon server can detached existing uid from 
				// this device.
				ResetCredentials();
				credentials.AddLogin("graph.facebook.com", fbToken);
				OnNewUserLoggedIn(uid);
				CheckForFirstTimeLogin(uid);
			}
		}
		public void SyncOnVideoAd()
        {
			SynchronizeCognitoData(null, true);
        }
		public static void SaveDataToDataSet(string key,string value)
		{
			Instance.playerData.Put(key, value);
		}
		bool IsSyncDataAllowed(bool isCompulsary)
		{
			if(ES2.Exists("lastSyncTime"))
			{
				
					string lastsynctime = DataManager.Instance.LoadData<string>("lastSyncTime");
					if(string.IsNullOrEmpty(lastsynctime))
					{
						// The key exists but its value is empty, so treat this as the first sync
						DataManager.Instance.SaveData(System.DateTime.Now.ToBinary().ToString(), "lastSyncTime");
						return !UnityEngine.Networking.NetworkServer.active && !UnityEngine.Networking.NetworkClient.active;
					}
					long lastSyncTimeBinary = System.Convert.ToInt64(lastsynctime);
					// This is the last sync time
					System.DateTime sessionDateTime = System.DateTime.FromBinary(lastSyncTimeBinary);
					System.TimeSpan deltatime = System.DateTime.Now.Subtract(sessionDateTime);

					int timeDifferenceInMinutes = deltatime.Hours * 60 + deltatime.Days * 24 * 60 + deltatime.Minutes;

					if (timeDifferenceInMinutes > UpdateChecker.Instance.CognitoSyncTime || isCompulsary)
					{
						DataManager.Instance.SaveData(System.DateTime.Now.ToBinary().ToString(), "lastSyncTime");
						return !UnityEngine.Networking.NetworkServer.active && !UnityEngine.Networking.NetworkClient.active;
					}
			}
			else
			{
				// This is fresh install.. no time is saved so set the curretn time
				DataManager.Instance.SaveData(System.DateTime.Now.ToBinary().ToString(), "lastSyncTime");
				return !UnityEngine.Networking.NetworkServer.active && !UnityEngine.Networking.NetworkClient.active;
			}
			return false;
		}
		public void SynchronizeCognitoData(Action<Dataset> callback = null,bool isCompulsary = false)
		{
			SynchronizeCognitoData(isUserAuthorized, callback,isCompulsary);
		}

		private void SynchronizeCognitoData(bool isLoggedIn, Action<Dataset> callback = null,bool isCompulsary = false)
		{
			bool allow = isCompulsary;
			// Do we allow this to happen?
			// If its user auth or time stamp allowed...Allow it
			if (!allow)
			{
				allow = IsSyncDataAllowed(isCompulsary);
			}
			if(allow)
			{
				DebugHelper.Log("Synchronization allowed : " + isLoggedIn);
				// If key has no data then there is no facebook id stored..
				// Thats means there is no use to sync..its guest profile
				// Also if its not user authorized but the data existis in the datbase then its
				// already logged in as facebook user...This situation comes when the user
				// quits the app in the game play.
				if (!string.IsNullOrEmpty(playerData.Get("uid")) && !isLoggedIn)
				{
					DebugHelper.Log("You are once logged in with facebook right now you are logged out");

				}
				else
				{
					try
					{
						
						if (isLoggedIn)
						{
							DebugHelper.Log("calling Synchronization and assigning callback");
							_synchronizationStarted = true;
							_syncCallback = callback;
							DataManager.Instance.SaveData(System.DateTime.Now.ToBinary().ToString(), "lastSyncTime");
                            playerData.SynchronizeOnConnectivity();

                        }
						
					}
					catch (AmazonCognitoIdentityException)
					{

						DebugHelper.Log("Amazon Cognito Identity Exception caught");
						ActionOnExceptionGenerated();
					}
					catch (AmazonCognitoSyncException )
					{
						DebugHelper.Log("Amazon Cognito Sync Exception caught");
						ActionOnExceptionGenerated();
					}
					catch (AccessViolationException)
					{
						DebugHelper.Log("Access violation Exception caught");
						ActionOnExceptionGenerated();
					}
					catch (AmazonDateTimeUnmarshallingException)
					{
						DebugHelper.Log("AmazonDateTimeUnmarshallingException caught");
						ActionOnExceptionGenerated();
					}

					catch (AmazonUnmarshallingException)
					{
						DebugHelper.Log("AmazonDateTimeUnmarshallingException caught");
						ActionOnExceptionGenerated();
					}
					catch (HttpListenerException)
					{
						DebugHelper.Log("HttpListener exception caught");
						ActionOnExceptionGenerated();
					}
					catch (AmazonServiceException)
					{
						DebugHelper.Log("Amazon Service Exception caught");
						ActionOnExceptionGenerated();
					}
					catch (AmazonClientException)
					{
						DebugHelper.Log("Amazon Client Exception caught");
						ActionOnExceptionGenerated();
					}
				}
			}
		}

		bool _synchronizationStarted = false;
		Action<Dataset> _syncCallback = null;

		void SyncSuccessCallback(object sender, SyncSuccessEventArgs e)
		{
			_synchronizationStarted = false;
			DebugHelper.Log("Sync success "+_syncCallback);
			if(_syncCallback != null)
			{
				DebugHelper.Log("Sync success caling");
				_syncCallback(playerData);
				
			}
		}

		void SyncFailureCallback(object sender, SyncFailureEventArgs syncFailureEventArgs)
		{
			if (syncFailureEventArgs.Exception != null)
			{
				DebugHelper.Log("Sync Failed");
				DebugHelper.Log(syncFailureEventArgs.Exception);
				// If we are inside the game then dont show this popup
				if (GameManager.Instance == null && PhotonNetwork.inRoom == false)
				{



					if (syncFailureEventArgs.Exception.Message.Contains("credentials have already expired"))
					{
						StartGameUI.Instance.ShowInternetPopup(null, false, true, "SycFailMsg");
					}
					else
					{
						if (isUserAuthorized)
						{
							DebugHelper.Log("User is Authorized but syn failed");
							StartGameUI.Instance.ShowInternetPopup();
						}
						else
						{
							DebugHelper.Log("User is not Authorized and sync allowed how????");
							ResetCredentials();
							StartGameUI.Instance.ShowInternetPopup(() =>
							{
								com.ixnenor.mazemilitia.MyFB.Instance.LoginTOAWSCognito(false);
							});
						}
					}


				}
			}
		}

		bool HandleSyncConflict(Dataset dataset, List<SyncConflict> conflicts)
		{
			List<Record> resolvedRecords = new List<Record>();

			for (int i = 0; i < conflicts.Count; i++)
			{
				SyncConflict conflict = conflicts[i];

				// Take remote version.
				resolvedRecords.Add(conflict.ResolveWithRemoteRecord());
			}

			dataset.Resolve(resolvedRecords);
			// Return true to retry the synchronization. 
			// false in the case of connection issue with future refresh of Cognito credentials

			Dispatcher.Invoke(() =>
			{
				DataManager.Instance.RefreshUserDatabase(dataset);
			});

			return true;
		}
		public void PlayerLoggedOut()
		{
			ResetCredentials();
			isUserAuthorized = false;
			PlayerPrefs.DeleteKey("syncSuccess");
		}
		void ResetCredentials()
		{
			DebugHelper.Log("Resetting Credentials of AWS");
			// The dataset is deleted while its credentials and sync manager still stand.
			if (playerData != null)
			{
				UnregisterDatasetEvents();
				playerData.Delete();
				playerData.Dispose();
			}
			if (_credentials != null)
			{
				_credentials.RemoveLogin("graph.facebook.com");
				_credentials.Clear();
				_credentials = null;
			}
			if(_syncManager != null)
			{
				_syncManager.Dispose();
				_syncManager = null;
			}

			if (_dynamoClient != null)
			{
				_dynamoClient.Dispose();
				_dynamoClient = null;
			}
			if (_lambdaClient != null)
			{
				_lambdaClient.Dispose();
				_lambdaClient = null;
			}

			playerData = syncManager.OpenOrCreateDataset("PlayerDatabase");
			RegisterDatasetEvents();
		}

		private void RegisterDatasetEvents()
		{
			DebugHelper.Log("Registering DatasetEvents");
			if (playerData != null)
			{
				playerData.OnSyncSuccess += SyncSuccessCallback;
				playerData.OnSyncConflict += HandleSyncConflict;
				playerData.OnSyncFailure += SyncFailureCallback;
			}
		}

		private void UnregisterDatasetEvents()
		{
			DebugHelper.Log("UnRegistering DatasetEvents");
			if (playerData != null)
			{
				playerData.OnSyncSuccess -= SyncSuccessCallback;
				playerData.OnSyncConflict -= HandleSyncConflict;
				playerData.OnSyncFailure -= SyncFailureCallback;
			}
		}

		void ActionOnExceptionGenerated(string extraMessage = null)
		{
			if (!string.IsNullOrEmpty(extraMessage))
			{
				DebugHelper.Log(extraMessage);
			}
			if (GameManager.Instance == null && PhotonNetwork.inRoom == false)
			{
				MainMenuManager.Instance.errorPopup.OpenErrorPopup("aWSErrorLater");
			}
			StartScreenUIManager.Instance.EnableLoadingScreen(false, null, 0.5f, 0.5f);
		}
	}
}
