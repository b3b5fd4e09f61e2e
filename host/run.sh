#!/usr/bin/env bash
# Starts the tour server stand-in and the host (the program) against it. The program's local folder
# (config.json, player prefs, cache) is .run/data; its config.json points ApiDomain and AppDomain
# at the server. Arguments go to the host (e.g. --verbose). FILE_DELAY=ms slows each tour file down.
set -e
cd "$(dirname "$0")/.."
PORT=${PORT:-5080}
export XDG_DATA_HOME=${XDG_DATA_HOME:-$PWD/.run/data} XDG_CONFIG_HOME=${XDG_CONFIG_HOME:-$PWD/.run/config}
mkdir -p "$XDG_DATA_HOME" "$XDG_CONFIG_HOME" .run
dotnet build host/Host.csproj -nologo -v q > .run/build.log || { cat .run/build.log; exit 1; }
dotnet build stubs/TourServer/TourServer.csproj -nologo -v q >> .run/build.log || { cat .run/build.log; exit 1; }
if [ -z "$NO_SERVER" ]; then
    dotnet stubs/TourServer/bin/Debug/net10.0/TourServer.dll --port "$PORT" --data "${DATA:-stubs/TourServer/data}" --file-delay "${FILE_DELAY:-0}" > .run/server.log 2>&1 &
    server=$!
    disown
    trap 'kill $server 2>/dev/null' EXIT
    for _ in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/"$PORT") 2>/dev/null && break; sleep 0.1; done
fi
python3 - "$XDG_DATA_HOME/DefaultCompany/TourPlayer/config.json" "http://127.0.0.1:$PORT/" <<'PY'
import json, os, sys
path, server = sys.argv[1], sys.argv[2]
config = json.load(open(path)) if os.path.exists(path) else {}
config.update(ApiDomain=server + "api/", AppDomain=server)
os.makedirs(os.path.dirname(path), exist_ok=True)
json.dump(config, open(path, "w"))
PY
dotnet host/bin/Debug/net10.0/Host.dll "$@"
