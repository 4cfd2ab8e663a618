/*
 * Sends text commands to a local peripheral server over a websocket and turns its JSON replies
 * into OperationResult values. The constructor builds the address and opens the socket, and the
 * opened handler sets IsReady, which SendMessage checks before sending. For card terminals and
 * weighing scales, SendMessage then waits on a shared AutoResetEvent that the message handler sets
 * when a PASS reply arrives. Both SendMessage and the message handler replace PeripheralsResult,
 * and SendMessage returns whatever object that property holds when it finishes.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WebSocket4Net;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using System.Reflection;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Exceptions;
using Newtonsoft.Json.Linq;
using System.Threading;
using System.Security.Authentication;

#endregion

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class PeripheralsWebSocketProcessor : IDisposable
    {
        #region Private Variables

        WebSocket websocket;

        private string uri;
        /// <summary>
        /// MessageRecieved signals this on a PASS reply for a card terminal or weighing scale, and
        /// SendMessage resets it before each send so that an earlier signal cannot end the next
        /// wait.
        /// </summary>
        private AutoResetEvent _pingResponse = new AutoResetEvent(false);

        #endregion

        #region Public Variables

        public event EventHandler Connected;
        public event EventHandler Disconnected;

        /// <summary>
        /// Only the opened handler sets this and only Close clears it, since WebSocketClosed just
        /// raises Disconnected.
        /// </summary>
        public bool IsReady { get; set; }
        public PeripheralType PeripheralType { get; set; }
        /// <summary>
        /// Each SendMessage call and each incoming message replace this with a new object, so the
        /// value read after a send is whatever the last of them stored.
        /// </summary>
        public OperationResult<string> PeripheralsResult { get; set; }

        #endregion

        #region Public Functions

        public PeripheralsWebSocketProcessor(string host, string port)
        {
            uri = "ws://" + host;

            if (!string.IsNullOrEmpty(port))
            {
                uri = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}:{1}/{2}", uri, port, "ws");
            }
                        
            websocket = new WebSocket(uri, "", null, null, "", "", WebSocketVersion.None, null, SslProtocols.None,0);
            websocket.Opened += new EventHandler(WebSocketOpened);
            websocket.Closed += new EventHandler(WebSocketClosed);
            websocket.MessageReceived += MessageRecieved;
            // Open returns before the connection is made, so IsReady stays false until
            // WebSocketOpened runs, and a send before then is reported as "Websocket is not open".
            websocket.Open();

         

        }

        public void Close()
        {
            websocket?.Close();

            IsReady = false;
        }

        public void Dispose()
        {
            websocket = null;
        }

        public async Task<OperationResult<string>> SendMessage(PeripheralType peripheralType, string data)
        {
            PeripheralsResult = new OperationResult<string>();

            try
            {
                PeripheralType = peripheralType;

                Log.Info(string.Format("Sending data to port ::: type - {0}   ::: url - {1}  ::: data - {2}. ", peripheralType, uri, data), MethodBase.GetCurrentMethod());

                if (IsReady)
                {
                    // Connected is raised on every send made while the socket is ready, not when
                    // the socket first opens.
                    Connected?.Invoke(this, EventArgs.Empty);
                    _pingResponse.Reset();
                    websocket.Send(data);

                    // A card terminal or weighing scale reply is awaited; other devices return at
                    // once, so their PeripheralsResult is still the fresh empty object created above.
                    if(PeripheralType == PeripheralType.EDCDevice || PeripheralType == PeripheralType.WeighingScale)
                    {
                        // Blocks the calling thread for up to 10 seconds until MessageRecieved
                        // sees a PASS reply. On timeout, a FAIL reply or a reply without "status"
                        // the result is whatever MessageRecieved last stored; a card terminal
                        // timeout adds an error when no error is stored.
                        if (!_pingResponse.WaitOne(10000) && PeripheralType == PeripheralType.EDCDevice && PeripheralsResult.InternalException == null)
                        {
                            Exception timeoutException = ExceptionHelper.CustomException("No response from card terminal");
                            PeripheralsResult.InternalException = ExceptionHandler.Exception(timeoutException, timeoutException.Message, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.PeripheralServerNotRunning, ExceptionType.ERROR);
                        }
                    }
                }
                else
                {
                    Exception exception = ExceptionHelper.CustomException("Websocket is not open");
                    PeripheralsResult.InternalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.PeripheralServerNotRunning, ExceptionType.ERROR);
                }
            }
            catch (Exception exception)
            {
                // Errors thrown while sending are logged and attached to whichever result object
                // the property holds at that moment.
                InternalException internalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.PeripheralServerNotRunning, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());

                PeripheralsResult.InternalException = internalException;
            }

            return PeripheralsResult;
        }

        #endregion

        #region Private Functions

        private void MessageRecieved(object sender, MessageReceivedEventArgs e)
        {
            // Each reply starts a fresh result, so a later FAIL or empty reply replaces a PASS
            // result stored earlier, and the object SendMessage returns is usually the one created
            // here.
            PeripheralsResult = new OperationResult<string>();

            try
            {
                if (!string.IsNullOrEmpty(e.Message))
                {
                    JObject response = JObject.Parse(e.Message);

                    string status = response["status"].ToString();

                    // For a card terminal the whole raw JSON reply becomes the result, while other
                    // devices keep only the "message" field. Only card terminals and scales signal
                    // the waiting sender.
                    if (status == "PASS")
                    {
                        if (PeripheralType == PeripheralType.EDCDevice)
                        {
                            PeripheralsResult.Result = e.Message;
                            _pingResponse.Set();
                        }
                        else
                        {
                            PeripheralsResult.Result = response["message"].ToString();
                            if (PeripheralType == PeripheralType.WeighingScale)
                            {
                                _pingResponse.Set();
                            }
                        }
                    }
                    else if (status == "FAIL")
                    {
                        // On FAIL the server's message is stored as an error, and a status other
                        // than PASS or FAIL leaves the new result with neither a value nor an
                        // error.
                        string message = response["message"].ToString();
                        PeripheralsResult.InternalException = ExceptionHandler.Exception(ExceptionHelper.CustomException(message), message, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.PeripheralServerNotRunning, ExceptionType.ERROR);
                    }
                }
                else
                {
                    // An empty reply gets its own error code, PeripheralsResponseEmpty, with empty
                    // message text.
                    PeripheralsResult.InternalException = ExceptionHandler.Exception(ExceptionHelper.CustomException("Response is empty."), string.Empty, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.PeripheralsResponseEmpty, ExceptionType.ERROR);
                }
            }
            catch (Exception exception)
            {
                // Malformed JSON lands here, and so does a missing "status" or "message" key,
                // because the indexer then yields null and ToString throws.
                InternalException internalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.PeripheralServerNotRunning, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());

                PeripheralsResult.InternalException = internalException;
            }
        }

        private void WebSocketClosed(object sender, EventArgs e)
        {
            Disconnected?.Invoke(this, EventArgs.Empty);
        }

        private void WebSocketOpened(object sender, EventArgs e)
        {
            IsReady = true;
            Log.Info(string.Format("WebSocket opened. Status ::: {0}", IsReady), MethodBase.GetCurrentMethod());
        }

        #endregion
    }
}
