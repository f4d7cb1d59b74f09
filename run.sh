#!/usr/bin/env bash
# Builds E_Mouse and starts it under Mono; "run.sh test" builds everything and runs all the tests.
# The stand-ins of stubs/ take the place of kernel32's performance counter and of the reader.
set -euo pipefail
cd "$(dirname "$0")"
root=$PWD
packages=${NUGET_PACKAGES:-$HOME/.nuget/packages}

if [ "${1:-}" = test ]; then project=tests/E_Mouse.Tests.csproj; else project=E_Mouse/E_Mouse.csproj; fi
dotnet build "$project" -c Release -nologo -v quiet
gcc -shared -fPIC -O2 -o stubs/libkernel32.so stubs/kernel32.c

# With no display, Xvfb gives one, stopped again on the way out.
if [ -z "${DISPLAY:-}" ]; then
    display=$(mktemp)
    Xvfb -displayfd 3 -screen 0 800x600x24 -nolisten tcp 3>"$display" 2>/dev/null &
    xvfb=$!
    trap 'kill $xvfb; wait $xvfb || :; rm -f "$display"' EXIT
    while [ ! -s "$display" ] && kill -0 $xvfb; do sleep 0.1; done
    export DISPLAY=:$(cat "$display")
    echo "Xvfb on DISPLAY=$DISPLAY"
fi
export MONO_IOMAP=all LD_PRELOAD=$root/stubs/libkernel32.so

if [ "${1:-}" = test ]; then
    # A registry of their own, so the tests leave the user's settings alone.
    HOME=$(mktemp -d) mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Release/net48/E_Mouse.Tests.dll -noappdomain
else
    # The distributor's shared folder \\127.0.0.1\Impronte (see the README).
    mkdir -p /127.0.0.1/Impronte
    mono E_Mouse/bin/Release/net48/E_Mouse.exe
fi
