/*
 * Runs a card purchase over TCP. First an INIT message registers for events, and only if its reply
 * contains APPROVE is a PURCHASE for the amount still owed sent. SendMessage frames each XML
 * message with a big-endian length header and opens a new connection for each call. It reads
 * framed replies until a final one and answers any DATA_REQUIRED callback through a nested call on
 * a second connection. The final reply is parsed into Interface and Transaction to pick a decline
 * message, while approval is judged from the raw text; any network failure comes back as null and
 * counts as a failed payment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;

using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;

using Evvevo.POS.Payments.EFT.Model;

namespace Evvevo.POS.Payments.EFT.Model
{
    /// <summary>
    /// Every network call goes through the static SendMessage, so all instances share the one
    /// HostName and Port.
    /// </summary>
    public class EFT : PaymentBase
    {
        /// <summary>
        /// Read once, when the type is first used, from the project's application settings and
        /// handed to the base constructor as the extension id.
        /// </summary>
        public static readonly Guid EFTExtensionUID = Payments.EFT.Model.Properties.Settings.Default.ExtensionUID;
        /// <summary>
        /// Static and writable, and read again by every SendMessage call and each of its retries,
        /// so a change takes effect on the next connection.
        /// </summary>
        public static string HostName = "localhost";
        public static int Port = 23001;
        Socket socket;

        /// <summary>
        /// AreParametersOk returns this value as it stands; it starts true.
        /// </summary>
        public bool IsValidParameters
        {
            get;
            set;
        } = true;

        public override bool IsWorkForSalesReturn { get; set; } = false;

        /// <summary>
        /// An instance initializer, so the setting is read each time an EFT is constructed.
        /// </summary>
        public override bool ShowNumericKeyBoard
        {
            get;
            set;
        } = !AppSettings.WebReporter.AppType.IsCustomPaymentGroup;

        public override bool IsMultiTypePayment
        {
            get;
            set;
        } = false;

        public override string FocusPropertyName { get; set; } = "Payments_EFT";

        public override Type FocusElementType { get; set; } = typeof(WPF.Shared.Controls.NumericUpDown);

        /// <summary>
        /// Passes the settings-based extension id to the base and keeps the wrapper in Payment; the
        /// payment flow below reads base.PaymentWrapper.
        /// </summary>
        public EFT(PaymentWrapper payment, string id, string name)
            : base(payment, EFTExtensionUID, id, name)
        {
            this.Payment = payment;
        }

        public PaymentWrapper Payment
        {
            get;
            set;
        }

        public override PaymentCatagory Catagory
        {
            get
            {
                return PaymentCatagory.EFT;
            }
        }

        public override bool IsShowExpressTenderScreen
        {
            get { return true; }
        }

        public override bool IsCustomerNeed
        {
            get { return false; }
        }

        public override bool IsWorkWithSplitPayment
        {
            get { return true; }
        }

        public override bool IsCheckCustomerCreditLimit
        {
            get { return false; }
        }

        public override string TenderHeaderContent
        {
            get { return Resources.Amount_Processed; }
        }

        public override string TenderButtonContent
        {
            get { return Resources.Initiate_Payment; }
        }

        /// <summary>
        /// A fixed width of 190 device-independent units, not a star or auto size.
        /// </summary>
        public override GridLength PopupExtendedGridWidth
        {
            get
            {
                return new GridLength(190);
            }
        }

        private string Data { get; set; }

        private string ResponseStringData { get; set; }
        public override bool AreParametersOk()
        {
            return this.IsValidParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Marked async but contains no await, so both socket exchanges block the calling thread,
        /// each send or read for up to the two-minute timeout set in SendMessage. The wrapper in
        /// the result carries IsSuccess and, for a parsed decline, ErrorMessage.
        /// </summary>
        public override async Task<OperationResult<PaymentWrapper>> OnPerformPaymentCustomization(CancellationToken cancellationToken)
        {
            // Esp Init
            string init = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Esp:Interface Version=\"1\" xmlns:Esp=\"http://www.mosaicsoftware.com/Postilion/eSocket.POS/\"><Esp:Admin Action=\"INIT\" TerminalId=\"TERM0001\"><Esp:Register EventId=\"UNSOLICITED_CARD_READ\" Type=\"EVENT\"/><Esp:Register EventId=\"CARD_INSERTED\" Type=\"EVENT\"/><Esp:Register EventId=\"REMOVE_CARD\" Type=\"EVENT\"/><Esp:Register EventId=\"PROMPT_SWIPE_CARD\" Type=\"EVENT\"/><Esp:Register EventId=\"PROMPT_INSERT_CARD\" Type=\"EVENT\"/><Esp:Register EventId=\"PROMPT_PIN\" Type=\"EVENT\"/><Esp:Register EventId=\"PROMPT_TRANSACTION_PROCESSING\" Type=\"EVENT\"/><Esp:Register EventId=\"PIN_ENTRY\" Type=\"EVENT\"/><Esp:Register EventId=\"PROMPT_PAN\" Type=\"EVENT\"/><Esp:Register EventId=\"DATA_REQUIRED\" Type=\"CALLBACK\"/></Esp:Admin></Esp:Interface>";
            // A null, empty or non-approving INIT reply skips the purchase and goes to the else
            // branch, which sets failure without an error message.
            string initResponse = SendMessage(init, 3, 0, "", false);

            string response = string.Empty;

            Dictionary<int, string> responseCodes = new Dictionary<int, string>();
            if (!string.IsNullOrEmpty(initResponse) && initResponse.Contains("APPROVE"))
            {
                decimal cashback = 0;
                // A leading 9 is followed by the seconds since midnight as 5 digits, giving 6
                // characters, e.g. 14:05:37 gives "950737".
                var transactionID = string.Format("9{0:D5}", (int)DateTime.Now.TimeOfDay.TotalSeconds);
                transactionID = transactionID.Substring(0, 6);
                // What is still owed (the page's PaidAmount, not the whole bill in Amount) is
                // sent in minor units, e.g. 12.34 becomes 1234.
                double transactionAmount = Math.Round(base.PaymentWrapper.PaidAmount * 100);

                // Both values go into attributes as plain text; a rounded whole amount such as
                // 1234 formats with no decimal point.
                string paymentMessage = string.Format("<?xml version=\"1.0\" encoding=\"UTF-8\"?><Esp:Interface Version=\"1\" xmlns:Esp=\"http://www.mosaicsoftware.com/Postilion/eSocket.POS/\"><Esp:Transaction TerminalId=\"TERM0001\" TransactionAmount=\"{0}\" TransactionId=\"{1}\" RetrievalRefNr=\"SP5192071450\" Type=\"PURCHASE\"/></Esp:Interface>", transactionAmount, transactionID);
                // Once a purchase has been sent SendMessage does not retry it, so a connection
                // lost afterwards yields null here and is reported as a failure without resending.
                response = EFT.SendMessage(paymentMessage, 3, cashback, "TERM0001",false);
                // Null stands for every network or unexpected error inside SendMessage;
                // ErrorMessage is left as it was.
                if (response == null)
                {
                    base.PaymentWrapper.IsSuccess = false;
                    return new OperationResult<PaymentWrapper>()
                    {
                        Result = base.PaymentWrapper
                    };
                }
                // Deserialization runs before the approval check, so a malformed reply
                // throws here and no result is built.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(Interface));
                Interface transactionResponse;
                using (TextReader reader = new StringReader(response))
                {
                    transactionResponse = (Interface)xmlSerializer.Deserialize(reader);
                }
                // Card number, Track2 and expiry values are masked before the reply is logged.
                Log.Info(MaskSensitiveData(response));
                responseCodes.Add(1, "Refer to card issuer");//Refer to card issuer
                responseCodes.Add(17, "Customer cancellation");//Customer cancellation
                responseCodes.Add(20, "Invalid response");//Invalid response
                responseCodes.Add(36, "Restricted card");//Restricted card
                responseCodes.Add(51, "Not sufficient funds");//Not sufficient funds
                responseCodes.Add(55, "Incorrect pin");//Incorrect pin
                responseCodes.Add(75, "Pin tries exceeded");//Pin tries exceeded
                responseCodes.Add(91, "Issuer or switch inoperative");//Issuer or switch inoperative
                responseCodes.Add(98, "Exceeds cash limit");//Exceeds cash limit
                // Approval is a substring test on the raw reply text, not on a parsed field; the
                // parsed object serves only to pick the decline message.
                if (response.Contains("APPROVE"))
                {
                    base.PaymentWrapper.IsSuccess = true;
                }
                else
                {
                    base.PaymentWrapper.IsSuccess = false;
                    // Only the codes listed above have their own message; any other code gets a
                    // general decline message, and a missing or non-numeric ResponseCode throws
                    // during parsing.
                    string errorMessage;
                    // E.g. ResponseCode "51" gives "Not sufficient funds", while "05" parses to 5,
                    // which is not listed, and gives "Transaction declined (05)". A reply with no
                    // Transaction element leaves Transaction null, and this line then throws.
                    base.PaymentWrapper.ErrorMessage = responseCodes.TryGetValue(Int32.Parse(transactionResponse.Transaction.ResponseCode), out errorMessage)
                        ? errorMessage
                        : "Transaction declined (" + transactionResponse.Transaction.ResponseCode + ")";
                }
            }
            else
            {
                base.PaymentWrapper.IsSuccess = false;
            }

            // Reached for an approved or declined purchase and for a failed INIT.
            return new OperationResult<PaymentWrapper>()
            {
                Result = base.PaymentWrapper
            };
        }

        /// <summary>
        /// Replaces the double-quoted value of each CardNumber, Track2 and ExpiryDate attribute
        /// with four asterisks, e.g. Track2="abc" becomes Track2="****". Other attributes pass
        /// through untouched, and null or empty input is returned as is.
        /// </summary>
        private static string MaskSensitiveData(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return data;
            }
            return Regex.Replace(data, "(CardNumber|Track2|ExpiryDate)=\"[^\"]*\"", "$1=\"****\"");
        }

        /// <summary>
        /// Reads one length-prefixed frame, mirroring the header SendMessage writes: two big-endian
        /// bytes give the length, and 0xFFFF means four more big-endian bytes hold it. E.g. header
        /// bytes 0x01 0x2C give 300, so 300 body bytes are read and decoded as ASCII, where any
        /// byte above 127 becomes '?'.
        /// </summary>
        private static string ReceiveFrame(Socket socketConn)
        {
            byte[] header = ReceiveExact(socketConn, 2);
            int length = (header[0] << 8) | header[1];
            if (length == 0xFFFF)
            {
                byte[] ext = ReceiveExact(socketConn, 4);
                length = (ext[0] << 24) | (ext[1] << 16) | (ext[2] << 8) | ext[3];
            }
            return Encoding.ASCII.GetString(ReceiveExact(socketConn, length));
        }

        /// <summary>
        /// Loops because Receive may return fewer bytes than asked for. A read of 0 means the peer
        /// closed the connection, and it is raised as a ConnectionReset SocketException so
        /// SendMessage's retry handling sees it; a count of 0 returns an empty array without
        /// reading.
        /// </summary>
        private static byte[] ReceiveExact(Socket socketConn, int count)
        {
            byte[] buffer = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                int read = socketConn.Receive(buffer, offset, count - offset, SocketFlags.None);
                if (read == 0)
                {
                    throw new SocketException((int)SocketError.ConnectionReset);
                }
                offset += read;
            }
            return buffer;
        }

        /// <summary>
        /// Sends one framed message on a new TCP connection and returns the final reply text, the
        /// first event or callback frame when returnOnFirstEvent is set, or null on failure.
        /// </summary>
        public static string SendMessage(string xmlDataMessage, int retryCounter = 3, decimal? cashbackAmount = 0, string terminalId = "", bool returnOnFirstEvent = false)
        {
            int headerLength;
            int cashbackLength = 100;
            headerLength = 2;
            string receivedData = "";
            int lengthOfMsg = xmlDataMessage.Length;
            byte[] headerBytes = new byte[lengthOfMsg + 2];
            int remainder = 0;

            // Lengths below 65535 fit the two-byte header, e.g. 300 characters gives DivRem(300,
            // 256) = 1 remainder 44, so bytes 0x01 0x2C. 65535 itself is the marker for the
            // six-byte form.
            if (lengthOfMsg < 65535)
            {
                headerBytes[0] = Convert.ToByte(Math.DivRem(lengthOfMsg, 256, out remainder));
                headerBytes[1] = Convert.ToByte(remainder);
            }
            else
            {
                // Marker bytes 0xFF 0xFF, then the length in four bytes; BitConverter's output is
                // reversed so that on little-endian hosts the most significant byte comes first,
                // as ReceiveFrame reads it.
                headerLength = 6;
                headerBytes[0] = 0xff;
                headerBytes[1] = 0xff;
                var bytes = BitConverter.GetBytes(lengthOfMsg);
                Array.Reverse(bytes);
                Buffer.BlockCopy(bytes, 0, headerBytes, 2, 4);
            }

            try
            {
                Log.Info("Attempting socket connection " + new Dictionary<string, string>() { { "Host", HostName }, { "Port", Port.ToString() } });
                // A lookup failure throws outside the inner try, so it reaches the outer catch and
                // returns null with no retry; only the first address returned is tried.
                IPHostEntry hostEntry = Dns.GetHostEntry(HostName);
                IPAddress serverAddress = hostEntry.AddressList[0];
                IPEndPoint remoteEndPoint = new IPEndPoint(serverAddress, Port);
                Socket socketConn = new Socket(serverAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                // Set before the send, so a purchase counts as sent even if the send itself fails;
                // a failed connect leaves it false and allows a retry.
                bool purchaseSent = false;
                try
                {
                    socketConn.Connect(remoteEndPoint);
                    // Each blocking send or receive gives up after 120000 ms, two minutes, with a
                    // TimedOut SocketException, which is in the retryable list below.
                    socketConn.ReceiveTimeout = 120000;
                    socketConn.SendTimeout = 120000;
                    Log.Info("Socket connected to " + socketConn.RemoteEndPoint.ToString());
                    Log.Info("Sending = " + xmlDataMessage);
                    // ASCII encoding gives one byte per character, turning any non-ASCII character
                    // into '?', so the header length taken from the string length matches the byte
                    // count.
                    byte[] messageBytes = Encoding.ASCII.GetBytes(xmlDataMessage);
                    Array.Copy(messageBytes, 0, headerBytes, headerLength, messageBytes.Length);
                    purchaseSent = xmlDataMessage.Contains("Type=\"PURCHASE\"");
                    int sent = socketConn.Send(headerBytes);
                    bool stillNeedToReceive = true;
                    bool didContainEvent = false;
                    bool callbackAnswered = false;
                    while (stillNeedToReceive)
                    {
                        // Each read takes one whole frame, sized by its length header.
                        receivedData = ReceiveFrame(socketConn);
                        // Removes each NUL followed by '?' from the decoded text before any of the
                        // checks below.
                        receivedData = receivedData.Replace("\0?", "");
                        Log.Info(MaskSensitiveData(receivedData));
                        // A frame holding an event or callback keeps the loop going; a frame with
                        // neither ends it.
                        stillNeedToReceive = receivedData.Contains("Esp:Event") | receivedData.Contains("Esp:Callback");
                        if (stillNeedToReceive)
                        {
                            // With returnOnFirstEvent set, the first event or callback frame is returned at
                            // once, so the nested call made for a callback does not wait for the
                            // final result.
                            if (returnOnFirstEvent == true)
                            {
                                return receivedData;
                            }

                            didContainEvent = true;

                            // Plain events are only logged, and the next frame is read.
                            if (!receivedData.Contains("Esp:Callback"))
                            {
                                continue;
                            }

                            callbackAnswered = true;
                            // Overwriting xmlDataMessage means any later retry from this same call
                            // sends this callback reply rather than the first message.
                            xmlDataMessage = "<?xml version=\"1.0\" encoding=\"UTF - 8\" ?><Esp:Interface Version=\"1\" xmlns:Esp=\"http://www.mosaicsoftware.com/Postilion/eSocket.POS/\" ><Esp:Callback ResponseData=\"0\" EventId=\"DATA_REQUIRED\" TerminalId=\"TERM0001\" /></Esp:Interface>";
                            // The reply goes out on a second connection and its result is ignored;
                            // this loop then goes on reading the first connection.
                            SendMessage(xmlDataMessage, 3, cashbackLength, "",true);
                        }
                        // Checked for every frame, event or not, so an event frame whose text
                        // holds APPROVE or DECLINE also ends the call.
                        if (receivedData.Contains("DECLINE") || receivedData.Contains("APPROVE"))
                        {
                            return receivedData;
                        }
                    }
                    // Reached only after a non-event frame without APPROVE or DECLINE; when a
                    // callback was answered, no further read is made and the last frame is kept.
                    if (didContainEvent)
                    {
                        Log.Info("Inside didContainEvent");
                        // After only plain events, one more frame is read and returned whatever it
                        // holds.
                        if (!callbackAnswered)
                        {
                            receivedData = ReceiveFrame(socketConn);
                        }
                    }
                    Log.Info("Socket closed");
                }
                catch (ArgumentNullException ane)
                {
                    Log.Info("argument null exception in TCPTransfer.SendMessage");
                    return null;
                }
                catch (SocketException se)
                {
                    Log.Info("Socket error occurred in TCPTransfer.SendMessage");
                    // Codes not listed, such as ConnectionRefused, fall to default and return null
                    // without a retry.
                    switch (se.SocketErrorCode)
                    {
                        case SocketError.SocketError:
                        case SocketError.OperationAborted:
                        case SocketError.Interrupted:
                        case SocketError.AlreadyInProgress:
                        case SocketError.AddressAlreadyInUse:
                        case SocketError.NetworkUnreachable:
                        case SocketError.ConnectionReset:
                        case SocketError.ConnectionAborted:
                        case SocketError.TimedOut:
                        case SocketError.NetworkReset:
                        case SocketError.Fault:
                        case SocketError.Shutdown:
                        case SocketError.NotInitialized:
                        case SocketError.NoBufferSpaceAvailable:
                        case SocketError.TryAgain:
                        case SocketError.Disconnecting:
                        case SocketError.TooManyOpenSockets:
                        case SocketError.NetworkDown:
                        case SocketError.IsConnected:
                        case SocketError.NotConnected:
                        case SocketError.HostUnreachable:
                            // Each retry lowers retryCounter, so with the default of 3 there are
                            // up to four attempts in all; a purchase is retried only when it was
                            // not yet sent, and a retry goes out on a fresh connection.
                            if (retryCounter < 1 || purchaseSent) return null;
                            // A retry always goes out with returnOnFirstEvent false, so a retried callback
                            // reply waits for a final frame instead of returning on the first
                            // event.
                            return EFT.SendMessage(xmlDataMessage, retryCounter - 1, 0, "", false);
                        default:
                            break;
                    }
                    return null;
                }
                catch (Exception e)
                {
                    Log.Info("Unexpected exception TCPTransfer.SendMessage");
                    return null;
                }
                finally
                {
                    // Runs on every exit. Because the retry call sits inside the catch, it
                    // completes on its own connection before this failed socket is shut down.
                    try
                    {
                        // Release the socket.
                        socketConn.Shutdown(SocketShutdown.Both);
                        socketConn.Close();
                    }
                    catch (Exception cx)
                    {
                        // Shutdown throws on a socket that never connected; this catch keeps that
                        // from replacing the method's result.
                        Log.Info("Socket connection not Closed");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Info("General exception in TCPTransfer.SendMessage");
                return null;
            }
            // Reached after a non-event frame without APPROVE or DECLINE, or after the extra read;
            // the socket has been closed by then.
            return receivedData;
        }


        /// <summary>
        /// The same fixed text whatever the payment's outcome.
        /// </summary>
        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string>
            {
                Result = "Your EFT payment was completed"
            };
        }
    }

    /// <summary>
    /// XmlSerializer maps only the Transaction child and the Version attribute; other children,
    /// such as event or callback elements, are skipped and leave Transaction null. The Transaction
    /// element takes this root namespace, while its attributes are unqualified, matching the
    /// messages' unprefixed attributes.
    /// </summary>
    [XmlRoot(ElementName = "Interface", Namespace = "http://www.mosaicsoftware.com/Postilion/eSocket.POS/")]
    public class Interface
    {
        [XmlElement(ElementName = "Transaction")]
        public Transaction Transaction { get; set; }
        [XmlAttribute(AttributeName = "Version")]
        public string Version { get; set; }
    }

    /// <summary>
    /// Every attribute is kept as a string, so nothing is converted or checked while parsing;
    /// ResponseCode becomes an int only in the decline branch, and attributes missing from the
    /// reply stay null.
    /// </summary>
    public class Transaction
    {
        [XmlAttribute(AttributeName = "Account")]
        public string Account { get; set; }
        [XmlAttribute(AttributeName = "ActionCode")]
        public string ActionCode { get; set; }
        [XmlAttribute(AttributeName = "CardNumber")]
        public string CardNumber { get; set; }
        [XmlAttribute(AttributeName = "CurrencyCode")]
        public string CurrencyCode { get; set; }
        [XmlAttribute(AttributeName = "DateTime")]
        public string DateTime { get; set; }
        [XmlAttribute(AttributeName = "ExpiryDate")]
        public string ExpiryDate { get; set; }
        [XmlAttribute(AttributeName = "MerchantId")]
        public string MerchantId { get; set; }
        [XmlAttribute(AttributeName = "MessageReasonCode")]
        public string MessageReasonCode { get; set; }
        [XmlAttribute(AttributeName = "PanEntryMode")]
        public string PanEntryMode { get; set; }
        [XmlAttribute(AttributeName = "PosCondition")]
        public string PosCondition { get; set; }
        [XmlAttribute(AttributeName = "ResponseCode")]
        public string ResponseCode { get; set; }
        [XmlAttribute(AttributeName = "ServiceRestrictionCode")]
        public string ServiceRestrictionCode { get; set; }
        [XmlAttribute(AttributeName = "TerminalId")]
        public string TerminalId { get; set; }
        [XmlAttribute(AttributeName = "Track2")]
        public string Track2 { get; set; }
        [XmlAttribute(AttributeName = "TransactionAmount")]
        public string TransactionAmount { get; set; }
        [XmlAttribute(AttributeName = "TransactionId")]
        public string TransactionId { get; set; }
        [XmlAttribute(AttributeName = "Type")]
        public string Type { get; set; }
    }
}
