# Stand-in for the game's web server, which can't be had here: the house-ad list and pictures that
# lduniad downloads, and the plane stats table that plane_net_data uploads to.
#   python3 stubs/web_server.py FOLDER [PORT]     (127.0.0.1, port 8090 unless given)
# POST /lduniad      answers FOLDER/ads.json with only the ad_info entries for the posted platform
# GET /NAME          the file FOLDER/NAME, 404 when missing
# POST /plane_data   keeps the posted stats in FOLDER/planes.txt, one line per plane name
import json
import mimetypes
import os
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qsl, unquote

folder = sys.argv[1]


class Handler(BaseHTTPRequestHandler):
    def answer(self, code, body, kind="text/plain"):
        self.send_response(code)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        path = os.path.join(folder, os.path.basename(unquote(self.path)))
        if not os.path.isfile(path):
            self.answer(404, b"not found")
            return
        with open(path, "rb") as f:
            self.answer(200, f.read(), mimetypes.guess_type(path)[0] or "application/octet-stream")

    def do_POST(self):
        form = dict(parse_qsl(self.rfile.read(int(self.headers.get("Content-Length", 0))).decode()))
        if self.path == "/lduniad":
            self.answer(200, json.dumps(self.ads(form.get("platform", ""))).encode(), "application/json")
        elif self.path == "/plane_data":
            self.answer(200, self.store(form).encode())
        else:
            self.answer(404, b"not found")

    def ads(self, platform):
        path = os.path.join(folder, "ads.json")
        if not os.path.isfile(path):
            return {"ad_info": []}
        with open(path) as f:
            ads = json.load(f)
        ads["ad_info"] = [ad for ad in ads.get("ad_info", []) if ad.get("platform", "") in ("", platform)]
        return ads

    def store(self, form):
        line = " ".join(f"{key}={value}" for key, value in form.items())
        path = os.path.join(folder, "planes.txt")
        lines = []
        if os.path.isfile(path):
            with open(path) as f:
                lines = [old for old in f.read().splitlines() if old.split(" ", 1)[0] != "name=" + form.get("name", "")]
        with open(path, "w") as f:
            f.write("\n".join(lines + [line]) + "\n")
        return line

    def log_message(self, format, *args):
        print(self.command, self.path, args[1], flush=True)


HTTPServer(("127.0.0.1", int(sys.argv[2]) if len(sys.argv) > 2 else 8090), Handler).serve_forever()
