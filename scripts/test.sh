#!/usr/bin/env bash
# Builds everything (001, 002, 003, stubs, Tests) and runs all tests under Mono.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/setup.sh
export MONO_IOMAP=all
mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe Tests/bin/Debug/net48/Tests.dll
