#!/bin/sh
# Local stand-in for the update server: a plain static file server on 127.0.0.1 over www/,
# which holds the update manifest (AutoUpdater.xml, read by Zenrefen.AutoUpdate) and the
# files it lists under files/. The manifest's Url attributes name port 8765.
# Start: sh stubs/UpdateServer/serve.sh [PORT]
cd "$(dirname "$0")/www" && exec python3 -m http.server --bind 127.0.0.1 "${1:-8765}"
