#!/bin/sh
# Builds the stand-ins that the installer embeds, into the folder it is given:
# JETTDLLEX.dll from JETTDLLEX.c, and the two vendor Bluetooth packages, which can't be had
# here: real cabinet files, each holding one small placeholder file for every name that the
# installer backs up from that package. Usage: build.sh <output folder>
set -e
out=$1
gcc -shared -fPIC -o "$out/JETTDLLEX.dll" "$(dirname "$0")/JETTDLLEX.c"
make_cab() {
    cab=$1; package=$2; shift 2
    work="$out/$package"
    rm -rf "$work"; mkdir -p "$work"
    for name in "$@"; do
        echo "Placeholder for $name of the $package package." > "$work/$name"
    done
    (cd "$work" && gcab -c -n "../$cab" "$@")
}
make_cab BTObex.CE500.ARMV4I.7.0.27.5.CAB "Bluetooth OBEX" \
    BTFileBrowser.exe obex_socket_bt.dll QBeam_socket_bt.exe ReceiveViaBluetooth.exe \
    ReceiveViaBluetoothDll.dll SendViaBluetooth.dll
make_cab BTStack.CE500.ARMV4I.7.0.27.5.CAB "Bluetooth stack" \
    BCSPStack.dll BlueSocket.dll BtDevMan.exe BTDevManRes.dll BtDevWin.exe BTDevWinRes.dll \
    BTExchange.dll Btvcomm.dll ConnectWiz2.exe DkUiUtils.dll Drakar.dll DrakarRes.dll \
    DriverMan_BT.dll GCP.txt ScktBtDr.dll ScktIrda.cpl SDBTASckt.dll Setup.dll SIO_BT.DLL \
    ToothSocket.dll WendyStack.dll
