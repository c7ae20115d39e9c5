// Stand-in for a MongoDB server for this program's tests and local runs: loopback TCP listener speaking the wire protocol (OP_MSG, legacy OP_QUERY handshake).
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;

namespace MongoStandIn;

/// <summary>An in-memory MongoDB stand-in on 127.0.0.1. Start it, hand <see cref="ConnectionString"/> to a MongoClient, dispose to stop.</summary>
public sealed class MongoStandInServer : IDisposable
{
    const int OpReply = 1, OpQuery = 2004, OpMsg = 2013;
    const int MaxMessageSize = 48_000_000;

    readonly TcpListener listener;
    readonly Store store = new();
    readonly Commands commands;
    readonly CancellationTokenSource stop = new();
    readonly ConcurrentDictionary<int, TcpClient> clients = new();
    int nextConnectionId, nextResponseId;

    public int Port { get; }
    public string ConnectionString => $"mongodb://127.0.0.1:{Port}/?directConnection=true";

    MongoStandInServer(int port)
    {
        commands = new Commands(store);
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    /// <summary>Starts listening on 127.0.0.1:port (0 = a free port), after loading the seed file if one is given.</summary>
    public static MongoStandInServer Start(int port = 0, string? seedFile = null)
    {
        var server = new MongoStandInServer(port);
        try { if (seedFile != null) server.LoadSeed(seedFile); }
        catch { server.Dispose(); throw; }
        _ = Task.Run(server.AcceptLoop);
        return server;
    }

    /// <summary>Adds the databases, collections and documents of an extended-JSON seed file { "DB": { "COLL": [ docs ] } }.</summary>
    public void LoadSeed(string file) => store.LoadSeed(file);

    public void Dispose()
    {
        if (stop.IsCancellationRequested) return;
        stop.Cancel();
        listener.Stop();
        foreach (var c in clients.Values) c.Dispose();
    }

    async Task AcceptLoop()
    {
        while (!stop.IsCancellationRequested)
        {
            TcpClient client;
            try { client = await listener.AcceptTcpClientAsync(stop.Token); }
            catch (Exception) when (stop.IsCancellationRequested) { return; }
            catch (SocketException) { continue; }
            var id = Interlocked.Increment(ref nextConnectionId);
            clients[id] = client;
            _ = Task.Run(() => Serve(client, id));
        }
    }

    async Task Serve(TcpClient client, int connectionId)
    {
        try
        {
            client.NoDelay = true;
            var stream = client.GetStream();
            var header = new byte[16];
            while (!stop.IsCancellationRequested)
            {
                await stream.ReadExactlyAsync(header, stop.Token);
                int length = BinaryPrimitives.ReadInt32LittleEndian(header);
                int requestId = BinaryPrimitives.ReadInt32LittleEndian(header.AsSpan(4));
                int opCode = BinaryPrimitives.ReadInt32LittleEndian(header.AsSpan(12));
                if (length < 16 || length > MaxMessageSize) return;
                var body = new byte[length - 16];
                await stream.ReadExactlyAsync(body, stop.Token);
                // Any opcode other than OP_MSG and OP_QUERY, OP_COMPRESSED included, ends the
                // connection; MongoDB also accepts compressed messages.
                byte[]? reply = opCode switch
                {
                    OpMsg => HandleMsg(body, requestId, connectionId),
                    OpQuery => HandleQuery(body, requestId, connectionId),
                    _ => throw new InvalidDataException($"unsupported opcode {opCode}"),
                };
                if (reply != null) await stream.WriteAsync(reply, stop.Token);
            }
        }
        catch (Exception e) when (e is IOException or EndOfStreamException or OperationCanceledException or ObjectDisposedException or SocketException) { }
        catch (Exception e) { Console.Error.WriteLine($"MongoStandIn: connection {connectionId} closed: {e.Message}"); }
        finally
        {
            clients.TryRemove(connectionId, out _);
            client.Dispose();
        }
    }

    static BsonDocument ReadDocument(byte[] buffer, ref int pos)
    {
        int size = BinaryPrimitives.ReadInt32LittleEndian(buffer.AsSpan(pos));
        using var stream = new MemoryStream(buffer, pos, size, writable: false);
        pos += size;
        return BsonSerializer.Deserialize<BsonDocument>(stream);
    }

    static string ReadCString(byte[] buffer, ref int pos)
    {
        int end = Array.IndexOf(buffer, (byte)0, pos);
        var s = Encoding.UTF8.GetString(buffer, pos, end - pos);
        pos = end + 1;
        return s;
    }

    /// <summary>OP_MSG: flagBits, then a kind-0 body section and kind-1 document sequences (merged into the body as arrays).</summary>
    byte[]? HandleMsg(byte[] body, int requestId, int connectionId)
    {
        uint flags = BinaryPrimitives.ReadUInt32LittleEndian(body);
        // With the checksum flag set, the trailing four CRC bytes are only skipped, not verified
        // as a MongoDB server does.
        int pos = 4, end = body.Length - ((flags & 1) != 0 ? 4 : 0);
        BsonDocument? command = null;
        var sequences = new List<(string Name, BsonArray Docs)>();
        while (pos < end)
        {
            byte kind = body[pos++];
            if (kind == 0) command = ReadDocument(body, ref pos);
            else if (kind == 1)
            {
                int sectionEnd = pos + BinaryPrimitives.ReadInt32LittleEndian(body.AsSpan(pos));
                pos += 4;
                var name = ReadCString(body, ref pos);
                var docs = new BsonArray();
                while (pos < sectionEnd) docs.Add(ReadDocument(body, ref pos));
                sequences.Add((name, docs));
            }
            else throw new InvalidDataException($"unknown OP_MSG section kind {kind}");
        }
        command ??= [];
        foreach (var (name, docs) in sequences) command[name] = docs;
        var reply = commands.Handle(command, connectionId);
        if ((flags & 2) != 0) return null; // moreToCome: the client wants no answer (w:0)

        var doc = reply.ToBson();
        var msg = new byte[16 + 4 + 1 + doc.Length];
        WriteHeader(msg, requestId, OpMsg);
        msg[20] = 0;
        doc.CopyTo(msg, 21);
        return msg;
    }

    /// <summary>Legacy OP_QUERY, used by the driver only for the first hello/isMaster on "admin.$cmd"; answered with OP_REPLY.</summary>
    byte[] HandleQuery(byte[] body, int requestId, int connectionId)
    {
        int pos = 4;
        var ns = ReadCString(body, ref pos);
        pos += 8; // numberToSkip, numberToReturn
        var query = ReadDocument(body, ref pos);
        if (query.TryGetValue("$query", out var inner)) query = inner.AsBsonDocument;
        BsonDocument reply;
        int flags = 0;
        if (ns.EndsWith(".$cmd"))
        {
            if (!query.Contains("$db")) query["$db"] = ns[..^5];
            reply = commands.Handle(query, connectionId);
        }
        else
        {
            reply = new BsonDocument { { "$err", "OP_QUERY is only supported for commands" }, { "code", 5739101 } };
            flags = 2; // QueryFailure
        }
        var doc = reply.ToBson();
        var msg = new byte[16 + 20 + doc.Length];
        WriteHeader(msg, requestId, OpReply);
        BinaryPrimitives.WriteInt32LittleEndian(msg.AsSpan(16), flags);
        BinaryPrimitives.WriteInt64LittleEndian(msg.AsSpan(20), 0); // cursorID
        BinaryPrimitives.WriteInt32LittleEndian(msg.AsSpan(28), 0); // startingFrom
        BinaryPrimitives.WriteInt32LittleEndian(msg.AsSpan(32), 1); // numberReturned
        doc.CopyTo(msg, 36);
        return msg;
    }

    void WriteHeader(byte[] msg, int responseTo, int opCode)
    {
        BinaryPrimitives.WriteInt32LittleEndian(msg, msg.Length);
        BinaryPrimitives.WriteInt32LittleEndian(msg.AsSpan(4), Interlocked.Increment(ref nextResponseId));
        BinaryPrimitives.WriteInt32LittleEndian(msg.AsSpan(8), responseTo);
        BinaryPrimitives.WriteInt32LittleEndian(msg.AsSpan(12), opCode);
    }
}
