#!/usr/bin/env bash
# Stand-in for the game's update server (not rebuilt here): writes the folder that the launcher
# updates from, to be served with python3 -m http.server. Needs Debian's p7zip-full (7z).
#   version.txt   the version on its first line
#   filelist.xml  <FileList> of <File> with <Path> (\-path inside the game folder, no leading \), <Size> and <Hash> (SHA-256, upper-case hex)
#   game/<path>.7z  one 7z archive per file
# Usage: make-patch-folder.sh <game files folder> <version> <output folder>
set -eu
src=$(realpath "$1")
mkdir -p "$3/game"
out=$(realpath "$3")
echo "$2" > "$out/version.txt"
{
  echo '<FileList>'
  (cd "$src" && find . -type f | sort) | while IFS= read -r file; do
    file=${file#./}
    size=$(stat -c %s "$src/$file")
    hash=$(sha256sum "$src/$file" | cut -d' ' -f1 | tr a-f A-F)
    echo "  <File><Path>${file//\//\\}</Path><Size>$size</Size><Hash>$hash</Hash></File>"
    mkdir -p "$(dirname "$out/game/$file")"
    rm -f "$out/game/$file.7z"
    7z a -bd -y "$out/game/$file.7z" "$src/$file" > /dev/null
  done
  echo '</FileList>'
} > "$out/filelist.xml"
