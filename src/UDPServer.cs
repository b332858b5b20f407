using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System;

/// <summary>
/// Receives UDP datagrams on a background thread and keeps up to 10 puppet slots, indexed by each
/// phone's order of first contact. The first byte of a datagram is its type. The main thread reads
/// the slots through the getters.
/// </summary>
public class UDPServer : MonoBehaviour {

	// Create necessary UdpClient objects
	private UdpClient server;

	static private int BUFFERSIZE = 1024;

	/// <summary>
	/// Motion values arrive as ints scaled by this factor. For example, 12345 becomes 1.2345, and
	/// the range is about ±214748.
	/// </summary>
	static private float DECIMALS = 10000f;

	// Create a thread for reception and a queue to store the received messages
	private Thread listenThread;

	private int numClients;	// how many clients currently connected

	private float[][] motionData;	//2D array of floats (for current motion data for all current Puppets)

	private float[][] secondaryMotionData;	// for secondary user control

	private int[] secondarySetting; // 7 means neither owned nor being controlled
	// 5 means not owned, being controlled
	// 6 means owned, being controlled
	// 4 means owned, neither controlled

	private byte[] holdArray;	// array of bytes that shows hold state of all puppest

	private string[] usernameArray;	// array of usernames for all puppets

	private Queue buildQueue;	//queue of new puppets to build

	private string[] ipList;	// array of IP addresses of controlling iPhone devices

	private string[] secondaryIpList; // array of IP addresses of the secondary control

	private IPEndPoint sender;	// endpoint of the device that sent the last message

	public void startServer(int port) {
		numClients = 0;	//initialize number of clients at 0
		
		server = new UdpClient(port);           // Open up the socket.

		motionData = new float[10][];	// create and start motiondata array used to store motion data for all puppets

		// initialize secondary variables used for secondary control
		secondaryMotionData = new float[10][];		
		secondarySetting = new int[10];
		for (int i = 0; i < 10; i++) {
			// Slots freed by a destroy are refilled with this same value.
			secondarySetting [i] = 4;	// set all puppets to be "free", meaning not owned nor being controlled
		}

		// create and initialize other necessary arrays and queues
		holdArray = new byte[10];
		usernameArray = new string[10];
		buildQueue = Queue.Synchronized(new Queue());	// the listener thread fills it while the main thread empties it
		ipList = new string[10];
		secondaryIpList = new string[10];

		// Start a thread for the asynchronous listening, once the arrays it fills are there
		listenThread = new Thread(new ThreadStart(listenForData));	//create and start thread to listen for data
		listenThread.Start();	//start thread
	}

	// Disable/close the socket connection, and abort thread when quit application
	void OnApplicationQuit() {
		// Abort comes before Close so the socket is not closed under a thread that would keep
		// trying to receive.
		if (listenThread != null) listenThread.Abort();	// none were made if startServer never ran or failed
		if (server != null) server.Close ();
	}

	//	Called when data is received from a device connected to the server.
	private void listenForData() {

		byte[] message = new byte[BUFFERSIZE];

		while (true) {
			// Blocks until a message returns on this socket from a remote host.
			try {
				Debug.Log ("listening for message");
				sender = new IPEndPoint(IPAddress.Any, 0);	// Create local IP for received info
				message = server.Receive(ref sender);		// "Receive" data and save it to message
			} catch {
				Debug.Log ("something broke");
				// Receive failures are skipped, and the loop ends only when the thread is aborted.
				continue;	// nothing was received, so there is no message to handle
			}
			Debug.Log ("message received");	// Debugging stuff

			// ignore empty datagrams, which carry no header
			if (message == null || message.Length == 0) {
				continue;
			}

			// Any value of 10 or more marks the sender as unmatched, and the length check below
			// drops the message.
			int currentlyListening = 11;	// Initialize random standin for puppet/phone we are reading from
			
			// If we are getting username message and it is not a "known" phone IP
			if (message[0] == 5) {
				byte[] messageNoHeader = new byte[message.Length - 1];	// copy all message except header into a new byte array
				for (int k = 0; k < messageNoHeader.Length; k++) {
					messageNoHeader [k] = message [k + 1];
				}
				string parseUsername = System.Text.Encoding.ASCII.GetString(messageNoHeader);	// convert byte array containing username into string
				// The loop bound reaches one slot past the known clients. The length check keeps
				// the index inside the arrays when all 10 slots are in use.
				for (int i = 0; i <= numClients && i < usernameArray.Length; i++) {			// for all clients/phones that we know about
					if (parseUsername.Equals(usernameArray[i])) {	// if our username matches which one of our "known" users it belongs to
						secondaryIpList[i] = sender.Address.ToString();	// set that as the secondary device that can control puppet(s) 
						currentlyListening = i;		// depending on which user it belongs to
						break;
					} else if (i > numClients) {	// if the message does not correspond to a "known" user
						break;
					}
				}
			// If we are getting a hold or setting message
			} else if (message[0] == 6 || message[0] == 7) {
				for (int i = 0; i <= numClients && i < secondaryIpList.Length; i++) {		// for all known clients
					if (sender.Address.ToString().Equals (secondaryIpList[i])) {		// if the ipaddress matches one of these users as well	
						currentlyListening = i;			// then it is a message from the secondary control needed to store the
						break;							// data that the user/client is sending.
					} else if (i > numClients) {		// if it is not a known secondary control
						break;
					}
				}
			// if this is the first puppet ever seen by server
			} else if (numClients == 0) {
				ipList [0] = sender.Address.ToString();		// store the ip in the 0th spot and indicate it is the current one
				numClients = 1;
				currentlyListening = 0;
			} else {	// if this is not the first puppet
				for (int i = 0; i <= numClients; i++) {		// for all clients/phones already seen
					if (i < numClients) {			
						if (sender.Address.ToString ().Equals (ipList [i])) {	// if this message comes from a known phone/IP
							currentlyListening = i;	// then store which one is currently being listened to
							break;
						}
					} else {	// if there is a new phone, add that ip to the list at the next spot, set it to current, and break.
						// When all 10 slots are taken, a new IP is not stored and the message is
						// dropped as unmatched.
						if (numClients < ipList.Length) {
							ipList [i] = sender.Address.ToString ();
							currentlyListening = i;
							numClients++;
						}
						break;
					}
				}
			}

			// ignore messages from devices that could not be matched to a puppet
			if (currentlyListening >= motionData.Length) {
				continue;
			}

			// Check where to direct received message
			switch (message[0]) {
			case 0:	// Username message
				byte[] messageNoHeader = new byte[message.Length - 1];	// copy bytes except header to new byte[]
				for (int k = 0; k < messageNoHeader.Length; k++) {
					messageNoHeader [k] = message [k + 1];
				}
				string parseUsername = System.Text.Encoding.ASCII.GetString(messageNoHeader);	// convert bytes to string
				usernameArray[currentlyListening] = parseUsername;	// store the username in the right spot

				break;

			case 1:		// These are configuration messages, which include ID for puppet we are configuring, and number of bones
				// The message needs a header plus four 4-byte big-endian ints, which is 17 bytes.
				if (message.Length < 17) {
					break;
				}
				byte[] buildByte0 = new byte[4];	// Break left over data into chunks of size 4
				byte[] buildByte1 = new byte[4];
				byte[] buildByte2 = new byte[4];
				byte[] buildByte3 = new byte[4];
				float[] build = new float[5];
				for (int i = 0; i < 4; i++) {	// For every element of the chunks
					buildByte0[i] = message [i + 1];	// store the data, offset by one for header
					buildByte1[i] = message [i + 5];
					buildByte2[i] = message [i + 9];
					buildByte3[i] = message [i + 13];
					// build[0] is the slot index. A build entry always has 5 floats, while a
					// destroy entry has 1, so the length tells them apart.
					build[0] = currentlyListening;		// set the floats to what we just read
					build[1] = bytesToInt (buildByte0);
					build[2] = bytesToInt (buildByte1);
					build[3] = bytesToInt (buildByte2);
					build[4] = bytesToInt (buildByte3);
				}
				buildQueue.Enqueue (build);		// enqueue this data so the main thread can build it
				Debug.Log ("queued puppet config");
				break;

			case 2:	// These are motion messages with all the byte information
				// The message needs a header plus six scaled 4-byte ints, which is 25 bytes.
				if (message.Length < 25) {
					break;
				}
				byte[] motionByte0 = new byte[4];	// Break up into 4 byte chunks
				byte[] motionByte1 = new byte[4];
				byte[] motionByte2 = new byte[4];
				byte[] motionByte3 = new byte[4];
				byte[] motionByte4 = new byte[4];
				byte[] motionByte5 = new byte[4];
				float[] motion = new float[6];
				for (int i = 0; i < 4; i++) {	// for each element in the chunks
					motionByte0 [i] = message [i + 1];	// store the data, 1 offset for header
					motionByte1 [i] = message [i + 5];
					motionByte2 [i] = message [i + 9];
					motionByte3 [i] = message [i + 13];
					motionByte4 [i] = message [i + 17];
					motionByte5 [i] = message [i + 21];
					motion [0] = bytesToInt (motionByte0) / DECIMALS;	// convert the bytes to floats and DIVIDE by DECIMALS
					motion [1] = bytesToInt (motionByte1) / DECIMALS;	// in order to restore decimals and return to void domain
					motion [2] = bytesToInt (motionByte2) / DECIMALS;
					motion [3] = bytesToInt (motionByte3) / DECIMALS;
					motion [4] = bytesToInt (motionByte4) / DECIMALS;
					motion [5] = bytesToInt (motionByte5) / DECIMALS;
				}
				// A new array replaces the old one on every message, so an array a caller already
				// holds is never changed by later messages.
				motionData[currentlyListening] = motion;	// store this data in the right spot in the array
				Debug.Log ("queued motion data");
				break;

			case 3:		// these are the messages that inform on if we wish to have our model on hold
				if (message.Length < 2) {
					break;
				}
				holdArray[currentlyListening] = message[1];	// make a byte array with the state indicated
				break;

			case 4:		// This is the destory puppet case
				// The destroy entry carries the slot index from before the shift below. Every
				// later puppet then moves down one index.
				float[] destroyInfo = {currentlyListening};	// store which puppet we wish to destroy
				buildQueue.Enqueue (destroyInfo);	// enqueue/ send this data to main thread
				for (int i = currentlyListening; i < numClients; i++) {		// slide each element down one spot in the array to remove this puppet
					// The last slot gets defaults (null, 0, and setting 4), because no slot exists
					// above it to copy from.
					ipList[i] = (i + 1 < ipList.Length) ? ipList[i + 1] : null;
					usernameArray[i] = (i + 1 < usernameArray.Length) ? usernameArray[i+1] : null;
					motionData[i] = (i + 1 < motionData.Length) ? motionData[i + 1] : null;
					holdArray[i] = (i + 1 < holdArray.Length) ? holdArray[i + 1] : (byte)0;
					secondaryIpList[i] = (i + 1 < secondaryIpList.Length) ? secondaryIpList[i + 1] : null;
					secondaryMotionData[i] = (i + 1 < secondaryMotionData.Length) ? secondaryMotionData[i + 1] : null;
					secondarySetting[i] = (i + 1 < secondarySetting.Length) ? secondarySetting[i + 1] : 4;

				}
				numClients--;	// reduce number of clients by 1
				break;

			case 6:		// These are secondary control motion messages
				if (message.Length < 25) {
					break;
				}
				byte[] secondaryMotionByte0 = new byte[4];	// Break up into 4 byte chunks
				byte[] secondaryMotionByte1 = new byte[4];	// more or less IDENTICAL to above case 2 structure
				byte[] secondaryMotionByte2 = new byte[4];
				byte[] secondaryMotionByte3 = new byte[4];
				byte[] secondaryMotionByte4 = new byte[4];
				byte[] secondaryMotionByte5 = new byte[4];
				float[] secondaryMotion = new float[6];
				for (int i = 0; i < 4; i++) {	// for each element in the chunks
					secondaryMotionByte0 [i] = message [i + 1];		// store the data, 1 offset for header
					secondaryMotionByte1 [i] = message [i + 5];
					secondaryMotionByte2 [i] = message [i + 9];
					secondaryMotionByte3 [i] = message [i + 13];
					secondaryMotionByte4 [i] = message [i + 17];
					secondaryMotionByte5 [i] = message [i + 21];
					secondaryMotion [0] = bytesToInt (secondaryMotionByte0) / DECIMALS;	// convert the bytes to floats and DIVIDE by DECIMALS
					secondaryMotion [1] = bytesToInt (secondaryMotionByte1) / DECIMALS;	// in order to restore decimals and return to void domain
					secondaryMotion [2] = bytesToInt (secondaryMotionByte2) / DECIMALS;
					secondaryMotion [3] = bytesToInt (secondaryMotionByte3) / DECIMALS;
					secondaryMotion [4] = bytesToInt (secondaryMotionByte4) / DECIMALS;
					secondaryMotion [5] = bytesToInt (secondaryMotionByte5) / DECIMALS;
				}
				Debug.Log (currentlyListening);
				secondaryMotionData[currentlyListening] = secondaryMotion;		// store this data in the right spot in the array
				Debug.Log ("queued secondary motion data");
				break;

			case 7:		// This is the setting message for secondary control
				if (message.Length < 2) {
					break;
				}
				// The raw byte is stored without any range check.
				secondarySetting[currentlyListening] = message[1];	// store it in setting array
				break;

			// Type 5 also lands here; its work is the secondary registration above.
			default:
				break;
			}
		}
	}

	// convert bytes to integers
	private int bytesToInt(byte[] bytes) {

		int mask = 0xff;	// set up mask to make shift work
		int result = 0;
		int index = 0;

		for (int i = 3; i >= 0; i--) {	// for every element in the original byte[]
			// Builds a big-endian int, so the first byte is the most significant. For example,
			// {0x00,0x00,0x01,0x02} gives 258, and {0xFF,0xFF,0xFF,0xFF} gives -1 because the top
			// bit carries the sign.
			result = result | ((bytes[index] & mask)<<(i*8));	// shift by 8 each time to convert to int
			index++;
		}
		return result;
	}

	// Return the current data in the queue for specified Puppet id
	public float[] dequeue(int index) {
		// This returns the latest motion for the slot without removing it. It stays until the next
		// motion message or a destroy shift replaces it.
		if (motionData [index] != null) {
			return (motionData [index]);
		} else {
			return null;
		}
	}

	// Return secondary motion for specified Puppet id
	public float[] dequeueSecondary(int index) {
		if (secondaryMotionData [index] != null) {
			return (secondaryMotionData [index]);
		} else {
			return null;
		}
	}

	// Return the current data in the queue for the build queue, used to construct a new puppet
	// will also return data to destroy a puppet
	public float[] dequeueBuild() {
		// This returns null while the server is not started or the queue is empty.
		if (buildQueue != null && buildQueue.Count > 0) {
			return ((float[])buildQueue.Dequeue());
		} else {
			return null;
		}
	}

	// Return secondary control setting for Puppet specified by id
	public int getSetting(int id) {
		return secondarySetting [id];
	}

	// Return current number of clients
	public int getNumClients() {
		return numClients;
	}

	// return username for puppet specified id
	public string getUsername(int id) {
		return usernameArray [id];
	}

	// return hold state for Puppet specified by id
	public byte getHold(int id) {
		return holdArray [id];
	}

	// return IP Address that indicates location of hub for iPhone to connect to easier
	public string getIP() {
		IPHostEntry host;
		string localIP = "?";
		host = Dns.GetHostEntry(Dns.GetHostName());
		// The last IPv4 address in the host list wins. "?" means the host has no IPv4 address.
		foreach (IPAddress ip in host.AddressList)
		{
			if (ip.AddressFamily == AddressFamily.InterNetwork)
			{
				localIP = ip.ToString();
			}
		}
		return localIP;
	}
}
