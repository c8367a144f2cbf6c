#!/usr/bin/env bash
# Installs what is missing, builds the QR shim and the program, starts a display (Xvfb) and the
# printer (CUPS with the cups-pdf queue as default), then runs the tests.
set -euo pipefail
cd "$(dirname "$0")"

packages="mono-devel libgdiplus xvfb cups printer-driver-cups-pdf libqrencode-dev gcc fonts-dejavu-core x11-utils"
missing=""
for p in $packages; do
	dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
	apt-get update -qq
	DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi

# Display: the one DISPLAY names if it answers, else a virtual one (a killed Xvfb can leave its
# lock and socket behind, so those are cleared first).
if ! xdpyinfo >/dev/null 2>&1; then
	export DISPLAY=:99
	if ! xdpyinfo >/dev/null 2>&1; then
		rm -f /tmp/.X99-lock /tmp/.X11-unix/X99
		(Xvfb :99 -screen 0 1280x1024x24 >/dev/null 2>&1 &)
		for i in $(seq 100); do xdpyinfo >/dev/null 2>&1 && break; sleep 0.1; done
	fi
fi

# Printer: cups-pdf writes each job as a PDF under ~/PDF.
pgrep -x cupsd >/dev/null || cupsd
for i in $(seq 50); do lpstat -r >/dev/null 2>&1 && break; sleep 0.2; done
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd -E
lpadmin -d PDF

export MONO_IOMAP=all
dotnet test tests/DrawTools.Tests "$@"
