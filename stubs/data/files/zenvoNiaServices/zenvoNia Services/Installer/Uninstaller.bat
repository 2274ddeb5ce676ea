@echo off
rem Stub payload: removes the background service.
