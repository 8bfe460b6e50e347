#!/usr/bin/env bash
# Builds everything and runs all tests, each test class in a process of its own: the classes share
# fixed ports, the in-process ComHub and the stand-ins, and Mono's WinForms takes one UI thread per
# process. Run as root (the stand-ins make a user, a network namespace and pseudo-terminals).
cd "$(dirname "$0")/.."
gcc -shared -fPIC -o stubs/IntercomServer/modemlines.so stubs/IntercomServer/modemlines.c -ldl || exit 1
gcc -shared -fPIC -o stubs/PreAudioNative/libSRconverter.so stubs/PreAudioNative/SRconverter.c -lsamplerate || exit 1
gcc -shared -fPIC -o stubs/PreAudioNative/libG722Lib.so stubs/PreAudioNative/G722Lib.c -lspandsp || exit 1
gcc -shared -fPIC -o stubs/PreAudioNative/libWinMM.so stubs/PreAudioNative/WinMM.c -lasound -lpthread || exit 1
export MONO_IOMAP=all LD_PRELOAD=$PWD/stubs/IntercomServer/modemlines.so
dotnet build Lanbevel.sln || exit 1
rc=0
# Each class's last run is kept in /tmp/lanbevel-tests/<class>.log. Mono's test host now and then dies
# in native code while a WinForms class runs; a class whose run fails is run once more. A class's run
# is bounded (timeout ends its whole process group: xvfb-run, Xvfb, dotnet, the Mono test host and
# the stand-ins it started), so a hung class fails instead of stalling the run.
bound=480
mkdir -p /tmp/lanbevel-tests && rm -f /tmp/lanbevel-tests/*.log
for cls in $(grep -ho "public class [A-Za-z]*Tests\b" tests/Lanbevel.Tests/*.cs | awk '{print $3}'); do
  for try in 1 2; do
    timeout -k 10 $bound xvfb-run -a dotnet test Lanbevel.sln --no-build --filter "FullyQualifiedName~Lanbevel.Tests.$cls" > /tmp/lanbevel-tests/$cls.log 2>&1
    ok=$?
    cat /tmp/lanbevel-tests/$cls.log
    [ $ok -eq 124 ] || [ $ok -eq 137 ] && echo "$cls: no end after $bound s, stopped"
    [ $ok -eq 0 ] && break
  done
  [ $ok -eq 0 ] || rc=1
done
exit $rc
