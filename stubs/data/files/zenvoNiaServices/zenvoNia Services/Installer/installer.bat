@echo off
rem Stub payload: registers the background service.
