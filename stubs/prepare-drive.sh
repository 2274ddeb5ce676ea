#!/usr/bin/env bash
# Windows drive stand-in. Mono on Linux reads a backslash as part of a file name, so each Windows path that the
# installer names as a whole string becomes a symbolic link of exactly that name in the working folder, pointing
# at the same place under a real tree, <working folder>/C/.
# Usage: prepare-drive.sh [working folder]   (default: run)
set -e
mkdir -p "${1:-run}"
cd "${1:-run}"
mkdir -p C/ProgramData/Autodesk/ApplicationPlugins C/ProgramData/IFBIMDeskSync/SyncConfigurations C/Users/Public/Integrator_IMP
# Mono turns the backslashes of a started process's working folder into slashes: C:/... leads to the same tree.
ln -sfn C 'C:'
# It also drops the drive from the file name of a program that it starts: C:\ProgramData\... is /ProgramData/...
if [ -w / ] && { [ -L /ProgramData ] || [ ! -e /ProgramData ]; }; then
    ln -sfn "$PWD/C/ProgramData" /ProgramData
fi
plugins='C:\ProgramData\Autodesk\ApplicationPlugins'
sync='C:\ProgramData\IFBIMDeskSync\SyncConfigurations'
for windowsPath in \
    "$plugins" \
    "$plugins\\" \
    "$plugins\\zenvoNiaApps.bundle\\Contents\\v25\\IFBIMIntegration.V22.dll" \
    "$plugins\\zenvoNiaRevitApps.bundle\\Contents\\VS 2024\\zenvoNiaRevitPluginV24.dll" \
    "$plugins\\zenvoNia Services\\" \
    "$plugins\\iFMeets" \
    "$plugins\\iFMeets\\iFMeets.Desktop.exe" \
    "$plugins\\iFMeetsDesktop" \
    "$sync\\UserResponse.json" \
    "$sync\\ProjectsSync.db" \
    'C:\Users\Public\Integrator_IMP'
do
    ln -sfn "C/$(printf '%s' "${windowsPath#C:\\}" | tr '\\' /)" "$windowsPath"
done
# Mono hands a managed program's Windows name to the new runtime, which opens it from the program's working
# folder: the iFMeets folder holds a link of that name too.
mkdir -p C/ProgramData/Autodesk/ApplicationPlugins/iFMeets
ln -sfn iFMeets.Desktop.exe "C/ProgramData/Autodesk/ApplicationPlugins/iFMeets/$plugins\\iFMeets\\iFMeets.Desktop.exe"
