#!/bin/bash
# Sustituto de la pantalla: arranca una pantalla X virtual (Xvfb, 1280x720x24) en un número libre
# y matchbox-window-manager sobre ella, para que IsFullScreen llene la pantalla; ejecuta la orden
# recibida con DISPLAY y SDL_VIDEO_X11_VISUALID=0 (Xvfb no ofrece visuales multimuestra) y al
# terminar cierra los dos por su id de proceso. Uso: stubs/pantalla_virtual.sh orden [args...]
numero=$(mktemp)
Xvfb -displayfd 1 -screen 0 1280x720x24 -nolisten tcp > "$numero" 2>/dev/null &
xvfb=$!
until [ -s "$numero" ]; do sleep 0.1; done
export DISPLAY=:$(cat "$numero") SDL_VIDEO_X11_VISUALID=0
rm -f "$numero"
matchbox-window-manager -use_titlebar no 2>/dev/null &
wm=$!
sleep 1
"$@"
resultado=$?
kill $wm $xvfb 2>/dev/null
wait $wm $xvfb 2>/dev/null
exit $resultado
