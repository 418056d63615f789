#!/usr/bin/env python3
# Local stand-in for the posting servers that FileVerification.GtPostTool (002) and
# TorreTecManager (024) talk to. The program's App.config points ServiceUrl, GzptServerUrl,
# FwNoNewUrl and GtXgptServerUrl here (http://127.0.0.1:8767).
# Answers in the shapes the code parses:
#   API/Common/JsonHelper.ashx (i=getdata)  ApiJsonResult {Success, Msg, Data}; Data is JSON text
#                                           with packageJson and packageToJson, made from the
#                                           package that packages.json (beside this file) holds
#                                           under the id. Refused when it holds no such id or the
#                                           projectCode is another.
#   /ExternalTableInfo/PostBidding          {Code, Msg}; "1" accepts, refused when productFlag is empty.
#   ?op=open                                {code, msg}; "0" accepts, refused when PARAM (the
#                                           check result as JSON text) is missing or not an object.
#   /bidding/bidder/getResult               {code, msg}; "error_code.success" accepts, refused when
#                                           content (JSON text) lacks code, pdfContent or bodyValue.
# Start: python3 stubs/GtPostServer/serve.py [PORT]   (default 8767, bound to 127.0.0.1)
import base64
import json
import os
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlparse


HERE = os.path.dirname(os.path.abspath(__file__))


# packages.json: {id: {"projectCode", "packageInfo", "bidLetter"}}. packageInfo, with packageId set
# to the id, is sent as packageJson's packageInfo; bidLetter (may be left out) as packageToJson's
# packageInfo, its docxFile (a Word file beside packages.json) as docxContent, base64.
def getdata(form):
    code = form.get("projectCode", [""])[0]
    pid = form.get("id", [""])[0]
    with open(os.path.join(HERE, "packages.json"), encoding="utf-8") as f:
        package = json.load(f).get(pid)
    if not package or package.get("projectCode") != code:
        return {"Success": False, "ErrorCode": 1, "Msg": "未找到项目或标段", "Data": None}
    letter = dict(package.get("bidLetter") or {})
    if letter.get("docxFile"):
        with open(os.path.join(HERE, letter.pop("docxFile")), "rb") as f:
            letter["docxContent"] = base64.b64encode(f.read()).decode()
    data = {"packageJson": json.dumps({"packageInfo": json.dumps(dict(package["packageInfo"], packageId=pid), ensure_ascii=False)}, ensure_ascii=False),
            "packageToJson": json.dumps({"packageInfo": json.dumps(letter, ensure_ascii=False)}, ensure_ascii=False) if letter else ""}
    return {"Success": True, "ErrorCode": 0, "Msg": "", "Data": json.dumps(data, ensure_ascii=False)}


def post_bidding(body):
    info = json.loads(json.loads(body).get("packageInfo") or "{}")
    if not info.get("productFlag"):
        return {"Code": "0", "Msg": "缺少单位标识"}
    return {"Code": "1", "Msg": ""}


def open_result(body):
    param = json.loads(json.loads(body).get("PARAM") or "null")
    if not isinstance(param, dict):
        return {"code": "1", "msg": "缺少检测结果"}
    return {"code": "0", "msg": ""}


def get_result(body):
    content = json.loads(json.loads(body).get("content") or "{}")
    missing = [k for k in ("code", "pdfContent", "bodyValue") if not content.get(k)]
    if missing:
        return {"code": "error_code.fail", "msg": "缺少 " + ",".join(missing)}
    return {"code": "error_code.success", "msg": ""}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode("utf-8")
        url = urlparse(self.path)
        print(self.path, len(body), "chars", flush=True)
        try:
            if url.path.endswith("JsonHelper.ashx"):
                reply = getdata(parse_qs(body))
            elif url.path.endswith("/ExternalTableInfo/PostBidding"):
                reply = post_bidding(body)
            elif url.query == "op=open":
                reply = open_result(body)
            elif url.path.endswith("/bidding/bidder/getResult"):
                reply = get_result(body)
            else:
                self.send_error(404)
                return
        except (ValueError, AttributeError) as ex:
            reply = {"Success": False, "Code": "0", "code": "1", "Msg": str(ex), "msg": str(ex)}
        out = json.dumps(reply, ensure_ascii=False).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(out)))
        self.end_headers()
        self.wfile.write(out)


port = int(sys.argv[1]) if len(sys.argv) > 1 else 8767
HTTPServer(("127.0.0.1", port), Handler).serve_forever()
