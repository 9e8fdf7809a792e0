// Stand-in for an mrs transport connection: one TCP stream on loopback carrying frames [u32 length][i32 function id][record], little-endian.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public class MrsConnection
{
    /// <summary>Runs inside Update once the connection is open.</summary>
    public Action OnConnect;
    /// <summary>Runs inside Update for each received frame: function id and the record bytes.</summary>
    public Action<int, mrs.Buffer> OnRead;
    /// <summary>Runs inside Update when the peer closes, the connect fails or the stream breaks; not after Close.</summary>
    public Action OnDisconnect;

    private readonly Socket socket_;
    private Task connecting_;
    private bool connected_;
    private bool closed_;
    private byte[] received_ = new byte[4096];
    private int receivedLen_;

    public MrsConnection(Socket socket)
    {
        socket_ = socket;
        socket_.NoDelay = true;
        connected_ = true;
    }

    private MrsConnection(string address, ushort port)
    {
        socket_ = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        socket_.NoDelay = true;
        connecting_ = socket_.ConnectAsync(IPAddress.Parse(address), port);
    }

    /// <summary>Starts connecting; null when the address is not an IPv4 address.</summary>
    public static MrsConnection Connect(string address, ushort port)
    {
        IPAddress parsed;
        if (!IPAddress.TryParse(address, out parsed) || parsed.AddressFamily != AddressFamily.InterNetwork)
        {
            return null;
        }
        return new MrsConnection(address, port);
    }

    public bool IsClosed
    {
        get { return closed_; }
    }

    public bool Send(int funcId, mrs.Buffer record)
    {
        if (closed_ || !connected_)
        {
            return false;
        }
        byte[] body = record == null ? new byte[0] : record.GetData();
        using (mrs.Buffer frame = new mrs.Buffer((uint)body.Length + 8))
        {
            frame.WriteUInt32((uint)body.Length + 4);
            frame.WriteInt32(funcId);
            frame.Write(body);
            try
            {
                socket_.Send(frame.GetData());
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }

    /// <summary>Closes without running OnDisconnect.</summary>
    public void Close()
    {
        if (closed_)
        {
            return;
        }
        closed_ = true;
        try
        {
            socket_.Shutdown(SocketShutdown.Both);
        }
        catch (SocketException)
        {
        }
        socket_.Close();
    }

    private void Fail()
    {
        Close();
        if (OnDisconnect != null)
        {
            OnDisconnect();
        }
    }

    /// <summary>Polls without blocking: completes the connect, reads what has arrived and dispatches whole frames.</summary>
    public void Update()
    {
        if (closed_)
        {
            return;
        }
        if (!connected_)
        {
            if (!connecting_.IsCompleted)
            {
                return;
            }
            if (connecting_.IsFaulted || connecting_.IsCanceled)
            {
                Fail();
                return;
            }
            connected_ = true;
            if (OnConnect != null)
            {
                OnConnect();
            }
        }
        try
        {
            while (!closed_ && socket_.Poll(0, SelectMode.SelectRead))
            {
                if (received_.Length - receivedLen_ < 4096)
                {
                    Array.Resize(ref received_, received_.Length * 2);
                }
                int read = socket_.Receive(received_, receivedLen_, received_.Length - receivedLen_, SocketFlags.None);
                if (read == 0)
                {
                    Dispatch();
                    Fail();
                    return;
                }
                receivedLen_ += read;
            }
        }
        catch (SocketException)
        {
            Fail();
            return;
        }
        catch (ObjectDisposedException)
        {
            return;
        }
        Dispatch();
    }

    private void Dispatch()
    {
        int offset = 0;
        while (!closed_ && receivedLen_ - offset >= 4)
        {
            int frameLen = (int)BitConverter.ToUInt32(received_, offset);
            if (receivedLen_ - offset - 4 < frameLen)
            {
                break;
            }
            int funcId = BitConverter.ToInt32(received_, offset + 4);
            mrs.Buffer record = new mrs.Buffer((uint)frameLen);
            record.Write(new ArraySegment<byte>(received_, offset + 8, frameLen - 4).ToArray());
            offset += 4 + frameLen;
            if (OnRead != null)
            {
                OnRead(funcId, record);
            }
        }
        Array.Copy(received_, offset, received_, 0, receivedLen_ - offset);
        receivedLen_ -= offset;
    }
}
