#!/usr/bin/env bash
# Builds the whole solution and runs every xunit test project under tests/ with Mono.
# Prints "N passed, F failed" at the end; exits non-zero when the build or a test fails.
set -u
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Solution.slnx -nologo -v q || { echo "0 passed, 1 failed"; echo "build failed"; exit 1; }
runner=~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
# Tests write the Mono registry (HKLM under MONO_REGISTRY_PATH, HKCU under $HOME/.mono): keep it in a temporary folder.
reg=$(mktemp -d); export MONO_REGISTRY_PATH=$reg/machine HOME=$reg/home
total=0; failed=0; rc=0
for dll in tests/*/bin/Debug/net48/*.Tests.dll; do
  [ -f "$dll" ] || continue
  out=$(timeout 900 xvfb-run -a mono "$runner" "$dll" -noshadow 2>&1); r=$?
  echo "$out" | tail -n 40
  line=$(echo "$out" | grep -E "Total: [0-9]+" | tail -n 1)
  t=$(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/'); f=$(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
  e=$(echo "$line" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
  [ -n "$line" ] || { t=0; f=1; e=0; }
  total=$((total + t)); failed=$((failed + f + e))
  [ $r -eq 0 ] || rc=1
done
echo "$((total - failed)) passed, $failed failed"
[ $failed -eq 0 ] && [ $rc -eq 0 ]
