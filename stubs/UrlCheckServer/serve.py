#!/usr/bin/env python3
# Local stand-in for the enterprise-check server that 019's URL checks (UrlCheckItem and its
# subclasses, GlobalEnterpriseUrlCheckItem) poll at RENLAVIKConsole:Url (appsettings.json:
# http://127.0.0.1:8080). Answers {code, msg, token|data} as UrlCheckItem reads them; code 200 accepts.
#   /qbInterface/v1/getToken       token made from appKey and apiToken; refused when either is empty.
#   /qbInterface/v1/createTask     taskId of a new task holding the checkCompanyName values and taskType;
#                                  refused without a token (authorization header), company names or taskType.
#   /qbInterface/v1/getTaskStatus  the task's own state, no child tasks: a new task's first run fails
#                                  (taskStatus 1, which 019 answers with resetTask); a reset task is
#                                  running (2) at its next poll and finished (3) from then on.
#   /qbInterface/v1/resetTask      runs the task again.
#   /qbInterface/v1/getTaskData    the task's companies with a finding (dataList entries with result
#                                  true, websitePageDataNum): here, a name that stands twice in the
#                                  task; none when the names differ. These three refuse a missing
#                                  token, a taskId this server did not make or a missing taskType.
# Start: python3 stubs/UrlCheckServer/serve.py [PORT]   (default 8080, bound to 127.0.0.1)
import hashlib
import json
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


def refuse(msg):
    return {"code": 400, "msg": msg}


def get_token(req, _token):
    if not req.get("appKey") or not req.get("apiToken"):
        return refuse("缺少 appKey 或 apiToken")
    return {"code": 200, "msg": "", "token": "tk-" + hashlib.sha1((req["appKey"] + req["apiToken"]).encode()).hexdigest()[:16]}


# The tasks made since the server started, by taskId: their names, whether they were reset and
# how often they were polled since.
TASKS = {}


def create_task(req, token):
    names = [t.get("checkCompanyName") for t in req.get("checkTasks") or []]
    if not token.startswith("tk-") or not names or not all(names) or not req.get("taskType"):
        return refuse("缺少 token、checkCompanyName 或 taskType")
    task_id = "task-%d" % (len(TASKS) + 1)
    TASKS[task_id] = {"names": names, "reset": False, "polls": 0}
    return {"code": 200, "msg": "", "data": {"taskId": task_id}}


def task_of(req, token):
    if not token.startswith("tk-") or not req.get("taskType"):
        return None
    return TASKS.get(req.get("taskId"))


def task_status(task):
    task["polls"] += 1
    return {"taskStatus": 1 if not task["reset"] else 2 if task["polls"] == 1 else 3, "childTasks": []}


def reset_task(task):
    task.update(reset=True, polls=0)


def task_reply(data):
    def answer(req, token):
        task = task_of(req, token)
        return refuse("缺少 token、taskType 或 taskId 无效") if task is None else {"code": 200, "msg": "", "data": data(task)}
    return answer


ROUTES = {
    "getToken": get_token,
    "createTask": create_task,
    "getTaskStatus": task_reply(task_status),
    "resetTask": task_reply(reset_task),
    "getTaskData": task_reply(lambda task: [
        {"enterpriseName": n, "websitePageDataNum": 1, "dataList": [{"result": True, "msg": n + " 在投标单位中重复"}]}
        for n in sorted(set(task["names"])) if task["names"].count(n) > 1]),
}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode("utf-8")
        route = ROUTES.get(self.path.rsplit("/", 1)[-1]) if self.path.startswith("/qbInterface/v1/") else None
        if route is None:
            self.send_error(404)
            return
        try:
            req = json.loads(body)
            reply = route(req if isinstance(req, dict) else {}, self.headers.get("authorization") or "")
        except ValueError as ex:
            reply = refuse(str(ex))
        print(self.path, reply["code"], flush=True)
        out = json.dumps(reply, ensure_ascii=False).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(out)))
        self.end_headers()
        self.wfile.write(out)


port = int(sys.argv[1]) if len(sys.argv) > 1 else 8080
HTTPServer(("127.0.0.1", port), Handler).serve_forever()
