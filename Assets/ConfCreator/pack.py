#!/usr/bin/env python3
"""Packs Assets/ConfCreator/Config/<name>.conf into Assets/StreamingAssets/config0.dat, in the
record format that GameConfig reads: name length byte, UTF-8 name, int32 LE length, LZF data
(written as LZF literal runs). GameConfig also loads config<group>.dat for the install's config
group (one of GameConfig.CONF_VERSIONS, 3 groups): every group gets the same records."""
import glob, os, shutil, struct

here = os.path.dirname(os.path.abspath(__file__))
out = os.path.join(here, "..", "StreamingAssets", "config0.dat")
os.makedirs(os.path.dirname(out), exist_ok=True)
with open(out, "wb") as f:
    for path in sorted(glob.glob(os.path.join(here, "Config", "*.conf"))):
        name = os.path.splitext(os.path.basename(path))[0].encode("utf-8")
        data = open(path, "rb").read()
        lzf = b"".join(bytes([len(data[i:i + 32]) - 1]) + data[i:i + 32] for i in range(0, len(data), 32))
        f.write(bytes([len(name)]) + name + struct.pack("<i", len(lzf)) + lzf)
for group in (1, 2):
    shutil.copyfile(out, os.path.join(os.path.dirname(out), "config%d.dat" % group))
