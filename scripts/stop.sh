#!/usr/bin/env bash
# Stops what scripts/start.sh started.
cd "$(dirname "$0")/.."
RUN=$(pwd)/.run
[ -f "$RUN/nginx.pid" ] && kill "$(cat "$RUN/nginx.pid")" 2>/dev/null
[ -f "$RUN/pids" ] && xargs -r kill < "$RUN/pids" 2>/dev/null
rm -f "$RUN/pids" "$RUN/nginx.pid"
echo stopped
