#!/bin/sh
# Builds the installer if needed and starts it on the stand-in device: the device's root is
# this machine's root (MONO_IOMAP=all), stubs/ gives wceload, and JETT_DEVICE=2 plays a
# JETT.XL/eye unless the caller set it.
cd "$(dirname "$0")" || exit 1
dotnet build -nologo -v q src/SocketBTInstaller.csproj >/dev/null || exit 1
MONO_IOMAP=all JETT_DEVICE=${JETT_DEVICE-2} PATH="$PWD/stubs:$PATH" exec mono src/bin/Debug/net48/SocketBTInstaller.exe
