#!/usr/bin/env bash
# Installs what a new machine lacks (Debian packages) and builds all parts.
set -euo pipefail
cd "$(dirname "$0")/.."
if ! command -v mono >/dev/null || ! command -v nginx >/dev/null || ! command -v fastcgi-mono-server4 >/dev/null || ! command -v curl >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete nginx-light mono-fastcgi-server4 curl
fi
dotnet build StbVerwaltung.slnx -nologo -v q
