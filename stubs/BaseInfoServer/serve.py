#!/usr/bin/env python3
# Local stand-in for the base-info check server that Zenrefen.BaseInfoCheck posts to.
# The host program's appSettings key InterfaceUrl points at it, e.g.
#   <add key="InterfaceUrl" value="http://127.0.0.1:8766/" />
# It answers every POST (uploadgtdata, uplodfile, uploadbidcheckdata) with a success reply
# in the JsonResult form the library reads, and prints what it received.
# Start: python3 stubs/BaseInfoServer/serve.py [PORT]   (default 8766, bound to 127.0.0.1)
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0))
        print(self.path, len(body), "bytes", flush=True)
        reply = b'{"Success":true,"ErrorCode":0,"Msg":""}'
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)


port = int(sys.argv[1]) if len(sys.argv) > 1 else 8766
HTTPServer(("127.0.0.1", port), Handler).serve_forever()
