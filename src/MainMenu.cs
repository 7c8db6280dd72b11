/*
 * Handles main-menu sign-in events. Initial subscribes four handlers on the state's buffer and
 * overwrites the static server address and port from DataChannel.GetServerConnectionData. Each
 * handler sets the game mode and starts connection and authorization through
 * GameManager.DataChannel. Online and championship entry pass the server address, while offline
 * and recovered sessions pass an empty address with port -1. Launch subscribes a handler that
 * switches to the competition selection state when the competitions list succeeds on the global
 * DataChannel buffer, and Heave unsubscribes that same delegate, so the two must be called in
 * pairs.
 */
using GalbeVia;
using System;
using System.Collections.Generic;

	public class MainMenu : IModel
	{
		public const int TEST_SERVER_PORT = 24500;
		/// <summary>
		/// Static and overwritten by LoadIPServer, so every reader sees the last loaded value; the
		/// initializers hold only until some instance runs Initial.
		/// </summary>
		public static int DEFAULT_SERVER_PORT = 24300;
		public static string DEFAULT_SERVER_IP = "203.0.113.10";
		private IBuffer buffer;
		private string login;
		private string password;
		private string token;
		/// <summary>
		/// Kept in a field so that Heave removes the same delegate instance that Launch added.
		/// </summary>
		private System.Delegate newDelegate_CompetitionsList_OK;

		#region IModel Members
		

		public void Initial(ref IBuffer buffer)
		{
			this.buffer = buffer;
			buffer.Subscribe(keyEvents.on_MainMenu_ToComeInOnline, new MethodContainer(OnToComeInOnline));
			buffer.Subscribe(keyEvents.on_MainMenu_ToComeInOffline, new MethodContainer(OnToComeInOffline));
			buffer.Subscribe(keyEvents.on_MainMenu_ToComeInChampionship, new MethodContainer(OnToComeInChampionship));
			buffer.Subscribe(keyEvents.on_MainMenu_ToComeInRecoveredSession, new MethodContainer(OnToComeInReceveredSession));

			newDelegate_CompetitionsList_OK = new MethodContainer(delegate(object objectValue)
			{
				OnSwitchSelectEvents();
			});

			LoadIPServer();
		}

		public void SetActive(bool active)
		{

		}

		public void Launch()
		{
            GameManager.DataChannel.Buffer.Subscribe(keyEvents.on_CompetitionsList_OK, newDelegate_CompetitionsList_OK);
			UserData.GetInstance().IsChampionship = false;
			NetworkManager.GetInstance().IsGetTaskSet = false;
		}

		public void Heave()
		{
			GameManager.DataChannel.Buffer.Unsubscribe(keyEvents.on_CompetitionsList_OK, ref newDelegate_CompetitionsList_OK);
		}
		#endregion

		private void LoadIPServer()
		{
			ServerConnectionData serverConnectionData = DataChannel.GetServerConnectionData();
			DEFAULT_SERVER_IP = serverConnectionData.Ip;
			DEFAULT_SERVER_PORT = serverConnectionData.Port;
		}



		private void OnToComeInOnline(object value)
		{
			Dictionary<string, object> dictionary = value as Dictionary<string, object>;
			GameManager.DataChannel.SetTypeGameMode(TypeGameMode.Online);
			// A payload that is not a Dictionary<string, object> or lacks the key throws before
			// the connection starts.
			login = dictionary["login"] as string;
			password = dictionary["password"] as string;
            GameManager.DataChannel.StartConnectionAndAuthorizationProcedure(DEFAULT_SERVER_IP, DEFAULT_SERVER_PORT, login, password);
		}

		private void OnToComeInOffline(object value)
		{
			Dictionary<string, object> dictionary = value as Dictionary<string, object>;
			GameManager.DataChannel.SetTypeGameMode(TypeGameMode.Offline);
			// The payload is ignored, and the same fixed string serves as both login and password.
			login = "Offline";
			password = "Offline";
            GameManager.DataChannel.StartConnectionAndAuthorizationProcedure(string.Empty, -1, login, password);
		}

		private void OnToComeInChampionship(object value)
		{
			Dictionary<string, object> dictionary = value as Dictionary<string, object>;
			GameManager.DataChannel.SetTypeGameMode(TypeGameMode.Online);
			// The championship token arrives under the login key and is sent as both login and
			// password.
			token = dictionary["login"] as string;
			GameManager.DataChannel.StartConnectionAndAuthorizationProcedure(DEFAULT_SERVER_IP, DEFAULT_SERVER_PORT, token, token);
			// Set only after the connection call has started; Launch resets it to false on the
			// next entry to this state.
			UserData.GetInstance().IsChampionship = true;
            UserData.GetInstance().currentToken = token;
		}

		private void OnToComeInReceveredSession(object value)
		{
			Dictionary<string, object> dictionary = value as Dictionary<string, object>;
			GameManager.DataChannel.SetTypeGameMode(TypeGameMode.Recovered);
			login = dictionary["login"] as string;
			password = dictionary["password"] as string;
            GameManager.DataChannel.StartConnectionAndAuthorizationProcedure(string.Empty, -1, login, password);
        }

		private void OnSwitchSelectEvents()
		{
			GameManager.SwitchState(gameState.SelectedCompetition);
		}
	}
