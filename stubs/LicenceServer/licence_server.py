#!/usr/bin/env python3
"""Stand-in for the licence web service that 005_ClientDLL (ClientDLL.Buss.V2.ServiceClient via
RemoteApi.ServerApi) calls. It always refuses: every request gets the client's result shape
{"success", "code", "message", "data"} with success false. It grants no licence, makes no key.

Usage: python3 licence_server.py [PORT]   (listens on 127.0.0.1, default port 47651)
Point the client at it with the appSettings entry ServerUrl = http://127.0.0.1:PORT/
"""
import json
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer

REFUSAL = {"success": False, "code": "403", "message": "licence refused", "data": None}


class RefusingHandler(BaseHTTPRequestHandler):
    def _refuse(self):
        length = int(self.headers.get("Content-Length") or 0)
        if length:
            self.rfile.read(length)
        body = json.dumps(REFUSAL).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    do_GET = _refuse
    do_POST = _refuse

    def log_message(self, fmt, *args):
        sys.stderr.write("licence stand-in: " + (fmt % args) + "\n")


def main():
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 47651
    server = HTTPServer(("127.0.0.1", port), RefusingHandler)
    print("licence stand-in refusing on http://127.0.0.1:%d/" % port, flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
