#!/usr/bin/env bash
# The engine this library drives, not part of the library: builds Debian's own `p7zip` source
# package with Z7_USE_VIRTUAL_DESTRUCTOR_IN_IUNKNOWN (the p7zip-compatible vtable layout, see
# ../shared/native-abi.md), keeps it in a cache outside the clone and prints the path of 7z.so.
set -euo pipefail
cache="${P7ZIP_CACHE:-$HOME/.cache/p7zip-host}"
found=$(find "$cache" -path '*/Format7zF/b/g/7z.so' 2>/dev/null | head -n 1 || true)
if [ -n "$found" ]; then echo "$found"; exit 0; fi
{
  sources=/etc/apt/sources.list.d
  if [ ! -f "$sources/debian-src.sources" ]; then
    sed 's/^Types: deb$/Types: deb-src/' "$sources/debian.sources" > "$sources/debian-src.sources"
  fi
  apt-get update -qq
  rm -rf "$cache" && mkdir -p "$cache" && cd "$cache"
  apt-get source --download-only p7zip
  tar xf p7zip_*.orig.tar.xz
  bundle=$(find "$cache" -type d -path '*/CPP/7zip/Bundles/Format7zF' | head -n 1)
  # The dfsg source has no RAR decoders; Debian builds this bundle without them too.
  make -j"$(nproc)" -C "$bundle" -f ../../cmpl_gcc.mak DISABLE_RAR_COMPRESS=1 CXXFLAGS_EXTRA=-DZ7_USE_VIRTUAL_DESTRUCTOR_IN_IUNKNOWN
} >&2
find "$cache" -path '*/Format7zF/b/g/7z.so' | head -n 1
