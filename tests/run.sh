#!/bin/bash
# Builds the program and its tests, then runs the tests under Mono (in a virtual display when none is set).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build tests/FlashTool.Tests.csproj -c Release -o tests/bin
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
if [ -z "${DISPLAY:-}" ]; then
  xvfb-run -a mono "$runner" tests/bin/FlashTool.Tests.dll -noshadow -parallel none
else
  mono "$runner" tests/bin/FlashTool.Tests.dll -noshadow -parallel none
fi
