#!/usr/bin/env bash
# Start command: builds, starts the stand-in server (stubs/Cloud) on 127.0.0.1:5080, runs the app
# (commands such as show/type/click/menu/quit come from standard input), and stops the server at the end.
# DRANETO_CLOUD_ARGS passes more arguments to the server (e.g. --test-mode).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build DraneTo.sln -nologo -v q >&2
log="${TMPDIR:-/tmp}/draneto-cloud.log"
dotnet stubs/Cloud/bin/Debug/net10.0/DraneTo.Cloud.Stub.dll --port 5080 ${DRANETO_CLOUD_ARGS:-} >"$log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 50); do
  (exec 3<>/dev/tcp/127.0.0.1/5080) 2>/dev/null && break
  kill -0 $server 2>/dev/null || { cat "$log" >&2; exit 1; }
  sleep 0.2
done
dotnet DraneTo.Mac/bin/Debug/net10.0/DraneTo.Mac.dll "$@"
