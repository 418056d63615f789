#!/usr/bin/env python3
# Local stand-in for the base-info check server that Zenrefen.BaseInfoCheck posts to.
# The host program's appSettings key InterfaceUrl points at it, e.g.
#   <add key="InterfaceUrl" value="http://127.0.0.1:8766/" />
# It checks each POST for what the library always sends and answers in the form the library reads:
#   uploadgtdata        JsonResult {Success, ErrorCode, Msg}; refused unless the body is a non-empty
#                       JSON object.
#   uploadbidcheckdata  JsonResult; refused unless DST_SYSTEM_TYPE and DATA are given.
#   uplodfile           HTTP status; 400 unless a multipart form carries bidcheckdata as a JSON object.
# Start: python3 stubs/BaseInfoServer/serve.py [PORT]   (default 8766, bound to 127.0.0.1)
import json
import sys
from email.parser import BytesParser
from http.server import BaseHTTPRequestHandler, HTTPServer


def json_object(text):
    try:
        value = json.loads(text)
    except ValueError:
        return None
    return value if isinstance(value, dict) else None


def result(ok, msg):
    return {"Success": ok, "ErrorCode": 0 if ok else 1, "Msg": "" if ok else msg}


def upload_file(content_type, body):
    form = BytesParser().parsebytes(b"Content-Type: " + content_type.encode() + b"\r\n\r\n" + body)
    for part in form.get_payload() if form.is_multipart() else []:
        if part.get_param("name", header="content-disposition") == "bidcheckdata":
            return json_object(part.get_payload(decode=True).decode("utf-8")) is not None
    return False


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0))
        print(self.path, len(body), "bytes", flush=True)
        if self.path.endswith("uplodfile"):
            if upload_file(self.headers.get("Content-Type", ""), body):
                self.send_response(200)
            else:
                self.send_response(400, "bidcheckdata missing")
            self.send_header("Content-Length", "0")
            self.end_headers()
            return
        data = json_object(body.decode("utf-8", "replace"))
        if self.path.endswith("uploadgtdata"):
            reply = result(bool(data), "数据为空或不是 JSON")
        elif self.path.endswith("uploadbidcheckdata"):
            reply = result(bool(data and data.get("DST_SYSTEM_TYPE") and data.get("DATA")), "缺少 DST_SYSTEM_TYPE 或 DATA")
        else:
            self.send_error(404)
            return
        out = json.dumps(reply, ensure_ascii=False).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(out)))
        self.end_headers()
        self.wfile.write(out)


port = int(sys.argv[1]) if len(sys.argv) > 1 else 8766
HTTPServer(("127.0.0.1", port), Handler).serve_forever()
