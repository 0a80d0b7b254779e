#!/bin/sh
# Builds the user32/shell32 stand-in library (see user32stub.c) beside this script.
set -e
cd "$(dirname "$0")"
cc -shared -fPIC -O2 -o libuser32stub.so user32stub.c
