Stand-in for Microsoft's ntdetect.com boot file, which cannot be had here: a placeholder that JoinWinPE copies beside the loader.
