REFUSED: stand-in for the vendor's validation page; it refuses every machine.
