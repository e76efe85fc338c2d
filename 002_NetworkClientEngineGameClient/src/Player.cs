/*
 * Holds the session identity and sends requests through a single Client given to Create.
 * SentRequest adds UserId and SessionId to the parameters once both are set, then wraps the code,
 * subcode and parameters in a Request.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Network.ClientEngine.Common;
using Network.Common;

namespace Network.ClientEngine.GameClient
{
    public class Player
    {
        private readonly Client mClient;

        public static Player Instance { get; private set; }

        /// <summary>
        /// Instance stays null until Create runs, so Create must come before any use of Instance.
        /// </summary>
        public static void Create(Client client)
        {
            Instance = new Player( client );
        }

        public String SessionId { get; set; }
        public String UserId { get; set; }

        public Boolean SentRequest(Byte code, int? subCode)
        {
            return SentRequest(code, subCode, new Dictionary<Byte, Object>());
        }

        public Boolean SentRequest(Byte code, int? subCode, Dictionary<Byte, Object> parameters)
        {
            Debug.Assert(parameters != null, "Impossible null parameters for request");

            // Both values must be non-null; if only one is set, neither is added. The keys go into
            // the caller's dictionary, so passing a dictionary that already holds them makes
            // Dictionary.Add throw ArgumentException.
            if (SessionId != null && UserId != null)
            {
                parameters.Add((Byte)NetworkParameterCode.UserId, UserId);
                parameters.Add((Byte)NetworkParameterCode.SessionId, SessionId);
            }

            var request = new Request(code, subCode, parameters);
            return mClient.SendRequest(request, true, true);
        }

        private Player(Client client)
        {
            mClient = client;
        }
    }
}
