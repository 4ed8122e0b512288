#!/bin/bash
# Builds the program and its tests, then runs the tests under Mono (in a virtual display when none is set).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build tests/FlashTool.Tests.csproj -c Release -o tests/bin
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
# Lets Mono's SerialPort open the simulated serial module's pseudo-terminal (stubs/Devices/PtyModemLines.c);
# preloaded into Mono alone, as the X server does not take it.
gcc -shared -fPIC -o tests/bin/PtyModemLines.so stubs/Devices/PtyModemLines.c -ldl
preload="env LD_PRELOAD=$PWD/tests/bin/PtyModemLines.so"
export MONO_IOMAP=all
# No input method runs under Xvfb; Mono's input-method contexts, made for windows of the program's
# several message-loop threads at once, could crash it.
export MONO_WINFORMS_XIM_STYLE=disabled
run_tests() {
  if [ -z "${DISPLAY:-}" ]; then
    xvfb-run -a timeout 600 $preload mono "$runner" tests/bin/FlashTool.Tests.dll -noshadow -parallel none
  else
    timeout 600 $preload mono "$runner" tests/bin/FlashTool.Tests.dll -noshadow -parallel none
  fi
}
# Mono's WinForms now and then fails in its own X11 code while several of the program's threads
# run message loops (a race on a window's invalid area); the runner then dies, or hangs on the error
# dialog of the thread that failed and is stopped after ten minutes, without its summary, and the
# tests run once more.
for attempt in 1 2; do
  set +e
  run_tests 2>&1 | tee tests/bin/run.log
  rc=${PIPESTATUS[0]}
  set -e
  if grep -q "=== TEST EXECUTION SUMMARY ===" tests/bin/run.log; then
    exit $rc
  fi
  echo "The test runner died or hung in Mono's own code (exit $rc); running the tests again."
done
exit $rc
