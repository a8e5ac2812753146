#!/usr/bin/python3
"""Stand-in for the device's OTP key service (TCP 30301, loopback only).

Reads key1 up to the end of the client's input and answers a fresh random 8-digit key2, then
closes the connection. It cannot know the device's secret, so the FTP stand-in accepts the
FACTORY account's one-time password without checking it. Prints "ready" once it listens.

    /usr/bin/python3 stubs/otp/otp_key_server.py [--port 30301]
"""
import argparse
import secrets
import socketserver
import sys


class KeyHandler(socketserver.BaseRequestHandler):
    def handle(self):
        key1 = b""
        while len(key1) < 64:
            chunk = self.request.recv(64)
            if not chunk:
                break
            key1 += chunk
        key2 = str(10000000 + secrets.randbelow(90000000))
        self.request.sendall(key2.encode("ascii"))
        print("key1 %s -> key2 %s" % (key1.decode("ascii", "replace"), key2), file=sys.stderr, flush=True)


def main():
    parser = argparse.ArgumentParser(description="Stand-in for the device's OTP key service")
    parser.add_argument("--port", type=int, default=30301)
    args = parser.parse_args()
    socketserver.TCPServer.allow_reuse_address = True
    with socketserver.ThreadingTCPServer(("127.0.0.1", args.port), KeyHandler) as server:
        print("ready", flush=True)
        server.serve_forever()


if __name__ == "__main__":
    main()
