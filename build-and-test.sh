#!/usr/bin/env bash
# Builds every project of Unify.sln and runs the xunit tests under Mono, inside a virtual display.
# Arguments go to the xunit console runner (for example: -class UnifyTests.SignInTests).
set -euo pipefail
cd "$(dirname "$0")"
# One build or test run at a time on this machine: they share bin/ and obj/.
exec 9>"${TMPDIR:-/tmp}/unify-build.lock"
flock 9
export MONO_IOMAP=all
dotnet build Unify.sln -nologo -v q
out=tests/Unify.Tests/bin
status=0
xvfb-run -a mono "$out/xunit.console.exe" "$out/Unify.Tests.dll" -noappdomain -xml "$out/results.xml" "$@" || status=$?
python3 - "$out/results.xml" <<'PY'
import sys, xml.etree.ElementTree as ET
a = ET.parse(sys.argv[1]).getroot().find("assembly")
print(f"{a.get('passed')} passed, {int(a.get('failed')) + int(a.get('errors') or 0)} failed, {a.get('skipped')} skipped")
PY
exit $status
