#!/usr/bin/env python3
"""Stand-in for the players' phone app (not the real one): sends one datagram a call to the stage,
in the format that src/UDPServer.cs reads.

  name USER                    type 0: the player's name, in ASCII
  build BODY HEAD ARMS LEGS    type 1: part indices 0 RidingHood, 1 Wolf, 2 Grandma, 3 Hunter
  move AX AY AZ RX RY RZ       type 2: acceleration, then rotation in degrees
  hold 0|1                     type 3: 1 keeps the puppet in place
  remove                       type 4: removes the puppet
  pair USER                    type 5: makes this device the second one of USER's puppet
  pose AX AY AZ RX RY RZ       type 6: the second device's motion, as move
  setting N                    type 7: 0 right arm, 1 left arm, 2 both arms, 3 head, 4 none

Numbers are sent as big-endian int32, motion values times 10000.
"""
import argparse
import socket
import struct

TYPES = {"name": 0, "build": 1, "move": 2, "hold": 3, "remove": 4, "pair": 5, "pose": 6, "setting": 7}


def encode(command, values):
    header = bytes([TYPES[command]])
    if command in ("name", "pair"):
        return header + " ".join(values).encode("ascii")
    if command == "build":
        return header + struct.pack(">4i", *(int(v) for v in values))
    if command in ("move", "pose"):
        return header + struct.pack(">6i", *(round(float(v) * 10000) for v in values))
    if command in ("hold", "setting"):
        return header + bytes([int(values[0])])
    return header


def main():
    parser = argparse.ArgumentParser(description=__doc__, formatter_class=argparse.RawDescriptionHelpFormatter)
    parser.add_argument("--from", dest="source", default="127.0.0.2", help="address to send from")
    parser.add_argument("--to", default="127.0.0.1", help="the stage's address")
    parser.add_argument("--port", type=int, default=4444)
    parser.add_argument("command", choices=TYPES)
    parser.add_argument("values", nargs="*")
    args = parser.parse_args()
    with socket.socket(socket.AF_INET, socket.SOCK_DGRAM) as sock:
        sock.bind((args.source, 0))
        sock.sendto(encode(args.command, args.values), (args.to, args.port))


if __name__ == "__main__":
    main()
