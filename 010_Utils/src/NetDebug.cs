/*
 * Sends log lines to a TCP listener on the local machine. The single instance is created on first
 * use and connects to loopback port 12636 in its constructor, sending a handshake right away. If
 * the connection fails, connected stays false and every later send is skipped without any error.
 * Log, LogWarning and LogError each prefix the text with its level before sending.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public class NetDebug {
    private static NetDebug _self = null;

    public static NetDebug Instance {
        get {
            Init();
            return _self;
        }
    }

    static void Init() {
        if (_self == null) {
            _self = new NetDebug();
        }
    }


    Socket _clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

    byte[] _recieveBuffer = new byte[8142];

    bool connected = false;
    string Message = "test message";
    int cntr = 0;

    private NetDebug() {

        try {
            // Connect blocks, so the first log call waits until the connection succeeds or fails.
            _clientSocket.Connect(new IPEndPoint(IPAddress.Loopback, 12636));
            connected = true;
            Handshake();


        } catch (SocketException) {

        }

    }


    public static void LogError(object param) {
        Init();

        if (_self != null) {
            string val = Convert.ToString(param);
            _self.SendData("msg", "[error]: " + val);
        }
    }

    public static void LogWarning(object param) {
        Init();

        if (_self != null) {
            string val = Convert.ToString(param);
            _self.SendData("msg", "[warning]: " + val);
        }
    }

    public static void Log(object param) {
        Init();

        if (_self != null) {
            string val = Convert.ToString(param);
            _self.SendData("msg", "[normal]: " + val);
        }
    }

    void Handshake() {
        SendData("cmd", "handshake");
    }

    void SendData(string cmd, string data) {
        if (connected) {
            // Fields are joined with '|' and followed by a trailing '|', for example msg|<device
            // id>|0|[normal]: hi|, and the result is encoded as UTF-8.
            string sendMsg = cmd + "|" + SystemInfo.deviceUniqueIdentifier + "|" + cntr.ToString() + "|" + data + "|";

            SocketAsyncEventArgs socketAsyncData = new SocketAsyncEventArgs();
            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(sendMsg);

            socketAsyncData.SetBuffer(buffer, 0, buffer.Length);

            // The send is started asynchronously and its completion is not observed.
            _clientSocket.SendAsync(socketAsyncData);
        }
    }
}
