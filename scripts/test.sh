#!/usr/bin/env bash
# Builds everything (001, 002, 003, stubs, Tests) and runs all tests under Mono.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/setup.sh
command -v nft >/dev/null || DEBIAN_FRONTEND=noninteractive apt-get install -y nftables
export MONO_IOMAP=all
# The tests run in their own network namespace: loopback only, and 127.0.0.99 answers no ping.
unshare -n sh -c 'ip link set lo up && nft -f Tests/silent.nft &&
    mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe Tests/bin/Debug/net48/Tests.dll'
