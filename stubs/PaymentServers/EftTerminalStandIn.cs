// Stand-in for the EFT terminal service (Postilion eSocket.POS) that Payments.EFT.Model talks to over TCP at
// EFT.HostName:EFT.Port (localhost:23001). Each message is XML after a 2-byte big-endian length
// (or 0xFF 0xFF and a 4-byte length). Admin INIT of a known terminal is approved, of any other
// declined. A PURCHASE is approved while the card's available funds cover it (they are then taken)
// and declined with response code 51 (not sufficient funds) otherwise. Every message is kept.
// Start with the payment servers: --eft-terminal 127.0.0.1:23001 --eft-funds 500
using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace PaymentServers
{
    public sealed class EftTerminalStandIn : IDisposable
    {
        private static readonly XNamespace Esp = "http://www.mosaicsoftware.com/Postilion/eSocket.POS/";
        private readonly TcpListener listener;
        private readonly CancellationTokenSource stopping = new CancellationTokenSource();
        private readonly ConcurrentDictionary<TcpClient, bool> clients = new ConcurrentDictionary<TcpClient, bool>();
        private readonly ConcurrentQueue<XElement> received = new ConcurrentQueue<XElement>();
        private readonly object sync = new object();

        private EftTerminalStandIn(IPEndPoint endPoint)
        {
            listener = new TcpListener(endPoint);
        }

        /// <summary>
        /// The terminal ids the service accepts in INIT.
        /// </summary>
        public List<string> TerminalIds { get; } = new List<string> { "TERM0001" };

        /// <summary>
        /// What the card presented at the terminal can still pay, in major units.
        /// </summary>
        public decimal AvailableFunds { get; set; }

        /// <summary>
        /// The messages received, in order (the Esp:Interface elements).
        /// </summary>
        public IReadOnlyList<XElement> Received => received.ToList();

        public IPEndPoint EndPoint => (IPEndPoint)listener.LocalEndpoint;

        public static EftTerminalStandIn Start(IPEndPoint endPoint)
        {
            var standIn = new EftTerminalStandIn(endPoint);
            standIn.listener.Start();
            _ = standIn.AcceptAsync();
            return standIn;
        }

        public void Dispose()
        {
            stopping.Cancel();
            listener.Stop();
            foreach (var client in clients.Keys)
            {
                client.Close();
            }
        }

        private async Task AcceptAsync()
        {
            while (!stopping.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync(stopping.Token);
                }
                catch (Exception ex) when (ex is OperationCanceledException || ex is SocketException || ex is ObjectDisposedException)
                {
                    return;
                }
                clients[client] = true;
                _ = ServeAsync(client);
            }
        }

        /// <summary>
        /// Answers each framed message of one connection until the POS closes it.
        /// </summary>
        private async Task ServeAsync(TcpClient client)
        {
            try
            {
                var stream = client.GetStream();
                var header = new byte[2];
                while (true)
                {
                    await stream.ReadExactlyAsync(header, stopping.Token);
                    int length = header[0] * 256 + header[1];
                    if (header[0] == 0xff && header[1] == 0xff)
                    {
                        var longLength = new byte[4];
                        await stream.ReadExactlyAsync(longLength, stopping.Token);
                        length = BinaryPrimitives.ReadInt32BigEndian(longLength);
                    }
                    var body = new byte[length];
                    await stream.ReadExactlyAsync(body, stopping.Token);
                    var message = XDocument.Parse(Encoding.ASCII.GetString(body)).Root;
                    received.Enqueue(message);
                    var answer = Answer(message);
                    if (answer != null)
                    {
                        var reply = Encoding.ASCII.GetBytes(answer.ToString(SaveOptions.DisableFormatting));
                        var frame = new byte[reply.Length + 2];
                        BinaryPrimitives.WriteUInt16BigEndian(frame, (ushort)reply.Length);
                        reply.CopyTo(frame, 2);
                        await stream.WriteAsync(frame, stopping.Token);
                    }
                }
            }
            catch (Exception ex) when (ex is EndOfStreamException || ex is IOException || ex is OperationCanceledException || ex is ObjectDisposedException)
            {
            }
            finally
            {
                clients.TryRemove(client, out _);
                client.Close();
            }
        }

        /// <summary>
        /// The reply to an Admin or Transaction request: the request's own attributes with its
        /// ActionCode (APPROVE or DECLINE) and, for transactions, ResponseCode; null for others.
        /// </summary>
        private XElement Answer(XElement message)
        {
            var request = message.Element(Esp + "Admin") ?? message.Element(Esp + "Transaction");
            if (request == null)
            {
                return null;
            }
            var reply = new XElement(request.Name, request.Attributes());
            var terminalId = (string)request.Attribute("TerminalId");
            if (request.Name == Esp + "Admin")
            {
                bool known = (string)request.Attribute("Action") == "INIT" && TerminalIds.Contains(terminalId);
                reply.SetAttributeValue("ActionCode", known ? "APPROVE" : "DECLINE");
            }
            else
            {
                decimal amount = decimal.Parse((string)request.Attribute("TransactionAmount") ?? "0", NumberStyles.Float, CultureInfo.InvariantCulture) / 100;
                bool approved;
                lock (sync)
                {
                    approved = (string)request.Attribute("Type") == "PURCHASE" && amount > 0 && amount <= AvailableFunds;
                    if (approved)
                    {
                        AvailableFunds -= amount;
                    }
                }
                reply.SetAttributeValue("ActionCode", approved ? "APPROVE" : "DECLINE");
                reply.SetAttributeValue("ResponseCode", approved ? "00" : "51");
            }
            return new XElement(Esp + "Interface", new XAttribute(XNamespace.Xmlns + "Esp", Esp), new XAttribute("Version", "1"), reply);
        }
    }
}
