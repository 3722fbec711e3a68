#!/bin/sh
# Builds the installer, its stand-ins and the tests, and runs the tests on the stand-in
# device: the device's root is this machine's root (MONO_IOMAP=all), stubs/ gives wceload,
# and the stand-in JETTDLLEX.dll is found beside the test assembly.
cd "$(dirname "$0")" || exit 1
dotnet build -nologo tests/SocketBTInstaller.Tests.csproj || exit 1
MONO_IOMAP=all PATH="$PWD/stubs:$PATH" LD_LIBRARY_PATH="$PWD/tests/bin/Debug/net48${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}" \
    xvfb-run -a dotnet test --no-build tests/SocketBTInstaller.Tests.csproj
