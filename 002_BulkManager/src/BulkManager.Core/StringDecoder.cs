/*
 * Turns integer ids into strings stored in an embedded resource of this assembly. DecodeString
 * looks in StringCache first. On the first miss it opens the resource with BinaryStreamReader,
 * reads a header, and derives a key from the static constructor's caller checks and from
 * IntegrityChecker.ComputeIntegrity. Each record is then located from the id and the key,
 * decrypted by StreamCipher, optionally masked with the assembly's public key token, optionally
 * expanded by Decompress, and converted to text. Values in checkState and callerKind, set from
 * stack frames, decide which branches run, and all of the work happens under a lock on the cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static partial class StringDecoder
{
	/// <summary>
	/// Public key token of this assembly, or null when it has none. When it is applied, it is XORed
	/// into the decrypted bytes, cycling through its first eight bytes.
	/// </summary>
	private static byte[] publicKeyToken;

	/// <summary>
	/// Null until the first cache miss, and set back to null once the cache count reaches a fixed
	/// value.
	/// </summary>
	private static BinaryStreamReader reader;

	/// <summary>
	/// Used only when the header gives no shared key; -1 means each record stores its own key
	/// length.
	/// </summary>
	private static short keyLength;

	/// <summary>
	/// Set when the header length is nonzero; while it is set, every record uses this key.
	/// </summary>
	private static byte[] sharedKey;

	/// <summary>
	/// Accumulated from the stack-frame tests. Particular values select the fixed fallback text,
	/// the token mask and the numeric-format path.
	/// </summary>
	private static int checkState;

	private static CallerKind callerKind;

	private static StringCache cache;

	/// <summary>
	/// Derived once when the resource is opened and reused by later calls. It also masks the bytes
	/// of each record's key.
	/// </summary>
	private static int streamKey;

	/// <summary>
	/// Written by the static constructor, consumed once into the key, then zeroed.
	/// </summary>
	private static int callerCheck;

	/// <summary>
	/// Classifies the first frame above this constructor, which is whatever triggered type
	/// initialization: a RuntimeMethodHandle type, no type, another assembly, or this assembly. It
	/// records the kind in callerKind and XORs a matching constant into the check.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	static StringDecoder()
	{
		int id = -170328519;
		int mask = -844926168 ^ id;
		cache = new StringCache(1117949780 + id ^ mask);
		int skip = 1;
		StackTrace trace = new StackTrace(skip, false);
		skip--;
		StackFrame frame = trace.GetFrame(skip);
		int check = ~-(-~~-~-~(-1956541172 - id - mask)) ^ -~-~-~~-~(id + -547016493 ^ mask);
		MethodBase method = frame == null ? null : frame.GetMethod();
		if (frame != null)
		{
			check ^= -~~-~-~-(-~~((1091734740 ^ id) + mask));
		}
		Type caller = method == null ? null : method.DeclaringType;
		if (caller == typeof(RuntimeMethodHandle))
		{
			callerKind |= CallerKind.Reflection;
			check ^= (id + 1117949949 ^ mask) + skip;
		}
		else if (caller == null)
		{
			check ^= -~~-(-~-~~((-845020571 ^ id) - mask));
			callerKind = CallerKind.NoCaller | callerKind;
		}
		else if (caller.Assembly != typeof(StringDecoder).Assembly)
		{
			callerKind |= CallerKind.ForeignAssembly;
			check ^= -393747439 - id + mask;
		}
		else
		{
			callerKind |= CallerKind.OwnAssembly;
			check ^= -~-~~-(-~-~~((id ^ -844902122) - mask)) - skip;
		}
		// Added rather than assigned; DecodeString reads it once and clears it.
		callerCheck += check;
	}

	/// <summary>
	/// Expands a back-reference stream from source, starting at offset, until target is full. A
	/// flag byte precedes each group of eight items, read low bit first. A clear bit copies one
	/// literal byte; a set bit reads two bytes giving a copy length of (first &gt;&gt; 2) + 3 and a
	/// distance in the low ten bits. Example: 0x04,0x05 gives count 4 and distance 5. Copies go
	/// byte by byte, so a distance shorter than the count repeats a run. A distance reaching before
	/// the start stops decoding and leaves the rest of target zero.
	/// </summary>
	private static void Decompress(byte[] source, int offset, byte[] target)
	{
		int written = 0;
		int flags = 0;
		int bit = 128;
		int length = target.Length;
		while (written < length)
		{
			bit <<= 1;
			if (bit == 256)
			{
				bit = 1;
				flags = source[offset++];
			}
			if ((flags & bit) == 0)
			{
				target[written++] = source[offset++];
				continue;
			}
			int count = (source[offset] >> 2) + 3;
			int distance = (source[offset] << 8 | source[offset + 1]) & 1023;
			offset += 2;
			int from = written - distance;
			if (from < 0)
			{
				return;
			}
			// Pre-decrementing runs the loop count times, and it also stops when target is full.
			while (--count >= 0 && written < length)
			{
				target[written++] = target[from++];
			}
		}
	}

	/// <summary>
	/// Each pass checks the cache, prepares the reader and key if needed, seeks to the record for
	/// id, and reads that record's key bytes and flags. A redirect flag replaces id and loops
	/// again; otherwise the record is decrypted, unmasked, decompressed and decoded, and the result
	/// is interned and cached unless the record says not to.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string DecodeString(int id)
	{
		int seed = 2095153839;
		int mask = 1768054647 + seed;
		// One lock covers the cache, the shared stream position and all static state, so
		// concurrent calls run one after another.
		lock (cache)
		{
			string text;
			int key;
			int flags;
			byte[] cipherKey;
			while (true)
			{
				// Checked on every pass, so an id reached through a redirect is also served from
				// the cache.
				text = cache.Find(id);
				if (text != null)
				{
					return text;
				}
				if (reader == null)
				{
					Assembly executing = Assembly.GetExecutingAssembly();
					Assembly owner = Assembly.GetCallingAssembly();
					checkState |= -1766444277 - seed + mask;
					// The resource name is assembled from integers that each pack two characters
					// in their low and high 16 bits.
					StringBuilder resourceName = new StringBuilder();
					int pair = -1163640702 ^ seed ^ mask;
					resourceName.Append((char)pair).Append((char)(pair >> 16));
					pair = seed + -1126253772 + mask;
					resourceName.Append((char)pair).Append((char)(pair >> 16));
					pair = -2094562089 - seed - mask;
					resourceName.Append((char)pair).Append((char)(pair >> 16));
					pair = (seed ^ 1159774030) + mask;
					resourceName.Append((char)(pair >> 16)).Append((char)pair);
					pair = seed + 1231437687 ^ mask;
					resourceName.Append((char)pair).Append((char)(pair >> 16));
					pair = -1231044464 - seed + mask;
					resourceName.Append((char)pair).Append((char)(pair >> 16));
					Stream stream = executing.GetManifestResourceStream(resourceName.ToString());

					// Repeats the static constructor's frame classification on DecodeString's
					// caller, here feeding checkState instead of callerCheck.
					int skip = 1;
					StackTrace trace = new StackTrace(skip, false);
					checkState ^= 1768061117 + seed - mask | skip;
					skip--;
					StackFrame frame = trace.GetFrame(skip);
					MethodBase method = frame == null ? null : frame.GetMethod();
					checkState ^= skip + (-1768054519 - seed + mask);
					Type caller = method == null ? null : method.DeclaringType;
					if (frame == null)
					{
						checkState ^= seed ^ -1700710342 ^ mask;
					}
					bool suspicious = caller == typeof(RuntimeMethodHandle);
					checkState ^= -1663394869 + seed + mask;
					if (!suspicious)
					{
						suspicious = caller == null;
						if (suspicious)
						{
							checkState ^= (seed ^ -1700349930) - mask;
						}
					}
					// trace is always non-null here, so this flips bit 5 exactly when the caller
					// looked like RuntimeMethodHandle or had no type.
					if (suspicious == (trace != null))
					{
						checkState = 32 ^ checkState;
					}
					checkState ^= seed + 1768061073 ^ mask | 1 + skip;

					reader = new BinaryStreamReader(stream);
					// The first header Int16, unmasked, is the shared key length. Zero means there
					// is no shared key, and a second Int16 then gives keyLength.
					short headerLength = (short)(reader.ReadInt16() ^ (short)(-~~-(-~-~-~~((seed ^ -1700419221) - mask))));
					if (headerLength == 0)
					{
						keyLength = (short)(reader.ReadInt16() ^ (short)(-~~-(-~~-(-~~(-1768026587 - seed + mask)))));
					}
					else
					{
						sharedKey = reader.ReadBytes(headerLength);
					}

					// owner is reset to this assembly, so the token read below is this assembly's
					// own token.
					owner = executing;
					AssemblyName assemblyName;
					try
					{
						assemblyName = owner.GetName();
					}
					catch
					{
						assemblyName = new AssemblyName(owner.FullName);
					}
					publicKeyToken = assemblyName.GetPublicKeyToken();
					if (publicKeyToken != null && publicKeyToken.Length == 0)
					{
						publicKeyToken = null;
					}

					// The key mixes the one-time callerCheck, several constants, the integrity
					// value and a value stirred over an IntSequence. It is saved in streamKey for
					// later calls.
					key = callerCheck;
					callerCheck = 0;
					key ^= -202692232 ^ seed ^ mask;
					long integrity = IntegrityChecker.ComputeIntegrity();
					key ^= (int)(uint)integrity;
					key ^= -1200782910 + seed - mask;
					int step = -1768054530 - seed + mask;
					int mixed = ((seed ^ -1700629380) - mask) * key % (seed + 1795370268 ^ mask);
					DelegateHolder.IntSequence sequence = new DelegateHolder.IntSequence(1700634487 ^ seed | mask);
					sequence.Seed = mixed;
					foreach (int value in (IEnumerable<int>)sequence)
					{
						mixed ^= value - step;
						step -= mixed + 3 >> 8;
					}
					int salt = -2023158433 + seed - mask + mixed ^ (-2035489841 - seed ^ mask);
					key ^= (seed ^ 1697023395) + mask + -~~-(-~-~~(1663394724 - seed - mask));
					key ^= ~-(-~~-(-~-~~(2121230357 + seed ^ mask)));
					key = salt + key;
					streamKey = key;
					checkState = checkState & -1499619333 - seed + mask ^ (-1700626939 ^ seed) - mask;
					// A first touch from outside this assembly forces checkState to a fixed value.
					if ((callerKind & CallerKind.OwnAssembly) == 0)
					{
						checkState = 1663438991 - seed - mask;
					}
				}
				else
				{
					key = streamKey;
				}

				// One checkState value returns a fixed three-character string, without caching it
				// or reading the resource.
				if (checkState == (-1700607181 ^ seed ^ mask))
				{
					char[] fallback = new char[3];
					fallback[0] = (char)(seed + 1768054735 - mask);
					fallback[1] = '0';
					fallback[2] = (char)((1700633757 ^ seed) + mask);
					return new string(fallback);
				}

				// The record offset comes from id and key through XOR steps, so a given id always
				// lands at the same position for a given key.
				int position = id ^ -683258250 + seed - mask ^ key;
				position ^= -1569169530 - seed + mask;
				reader.GetStream().Position = position;
				if (sharedKey != null)
				{
					cipherKey = sharedKey;
				}
				else
				{
					// With keyLength -1 the length is stored in the record and unmasked with
					// position. A length of zero gives no key.
					short length;
					if (keyLength == -1)
					{
						length = (short)(reader.ReadInt16() ^ (-1700648284 ^ seed ^ mask) ^ position);
					}
					else
					{
						length = keyLength;
					}
					if (length == 0)
					{
						cipherKey = null;
					}
					else
					{
						cipherKey = reader.ReadBytes(length);
						for (int n = 0; n != cipherKey.Length; n++)
						{
							// Each key byte is XORed with one byte of streamKey, low byte first:
							// byte n uses bits (n mod 4) * 8 upward. Example: n = 5 uses bits 8 to
							// 15.
							cipherKey[n] ^= (byte)(streamKey >> ((3 & n) << 3));
						}
					}
				}
				// The flags word is unmasked by position and key. One exact value marks a redirect
				// record rather than text.
				flags = reader.ReadInt32() ^ position ^ -~-~-~~-~(-1347555424 - seed - mask) ^ key;
				if (flags != (seed + -1663395031 | mask))
				{
					break;
				}
				// The new id is rebuilt from four bytes ordered 2, 0, 3, 1 from low to high byte,
				// then XORed with a negated key-derived value, and the loop restarts.
				byte[] redirect = reader.ReadBytes(4);
				id = (-1311632961 ^ seed) + mask ^ key;
				id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -id;
			}

			// Three flag bits choose no caching, one-byte characters and compression. Masking them
			// off leaves the stored byte length.
			bool skipCache = (flags & (1126524117 - seed ^ mask)) != 0;
			bool singleByte = (flags & -484088619 - seed - mask) != 0;
			bool compressed = (flags & (626892661 ^ seed) + mask) != 0;
			flags &= 2036490102 + seed - mask;
			// Reads at most that many bytes, fewer if the stream ends, and decrypts them in place.
			byte[] data = StreamCipher.Decrypt(cipherKey, reader.ReadBytes(flags));
			// The mask applies when exactly one of "a token exists" and "checkState differs from a
			// set value" holds. Each data byte is XORed with token byte n mod 8 rotated left three
			// bits. Example: 0x81 becomes 0x0C.
			if ((publicKeyToken != null) != (checkState != (1697981647 ^ seed) + mask))
			{
				for (int n = 0; n < flags; n++)
				{
					byte tokenByte = publicKeyToken[n & 7];
					tokenByte = (byte)(tokenByte << 3 | tokenByte >> 5);
					data[n] = (byte)(data[n] ^ tokenByte);
				}
			}
			int marker = checkState - 12;
			byte[] plain;
			int plainLength;
			if (!compressed)
			{
				plain = data;
				plainLength = flags;
			}
			else
			{
				// Compressed data starts with a four-byte length stored in byte order 2, 3, 0, 1
				// from low to high, followed by the packed stream at offset 4.
				plainLength = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
				plain = new byte[plainLength];
				Decompress(data, 4, plain);
			}
			// One-byte mode widens each byte to a char only when marker matches; otherwise the
			// bytes are read as UTF-16 little-endian.
			if (singleByte && marker == (1664937227 - seed ^ mask))
			{
				char[] chars = new char[plainLength];
				for (int n = 0; n < plainLength; n++)
				{
					chars[n] = (char)plain[n];
				}
				text = new string(chars);
			}
			else
			{
				text = Encoding.Unicode.GetString(plain, 0, plain.Length);
			}
			// If the adjusted marker misses its expected value, the text is replaced by a number
			// formatted with a one-character format string built from a constant.
			marker += seed + 1768054774 - mask + (marker & 3) << 5;
			if (marker != -1766442717 - seed + mask)
			{
				int number = id + flags ^ seed + 1768991215 - mask ^ marker & (1663396314 - seed ^ mask);
				StringBuilder format = new StringBuilder();
				int formatChar = seed + 1768054735 - mask;
				format.Append((char)(byte)formatChar);
				text = number.ToString(format.ToString());
			}
			// Interning lets repeated results share one instance. When the cache count reaches a
			// fixed value, the reader and key material are released.
			if (!skipCache)
			{
				text = string.Intern(text);
				cache.Store(id, text);
				if (cache.GetCount() == -1768054491 - seed + mask)
				{
					reader.Close();
					reader = null;
					publicKeyToken = null;
					sharedKey = null;
				}
			}
			return text;
		}
	}

	/// <summary>
	/// Minimal little-endian reader over the resource stream that uses a four-byte scratch buffer.
	/// </summary>
	private sealed class BinaryStreamReader
	{
		private Stream stream;

		private byte[] buffer;

		public BinaryStreamReader(Stream stream)
		{
			this.stream = stream;
			buffer = new byte[4];
		}

		public Stream GetStream()
		{
			return stream;
		}

		public short ReadInt16()
		{
			FillBuffer(2);
			// buffer[0] is the low byte; for example, bytes 0x34, 0x12 give 0x1234.
			return (short)(buffer[0] | buffer[1] << 8);
		}

		public int ReadInt32()
		{
			FillBuffer(4);
			return buffer[0] | buffer[1] << 8 | buffer[2] << 16 | buffer[3] << 24;
		}

		private void ThrowEndOfStream()
		{
			throw new EndOfStreamException();
		}

		/// <summary>
		/// Loops because Stream.Read may return fewer bytes than asked. A zero read means end of
		/// stream and throws; a count of 1 uses ReadByte, where -1 marks the end.
		/// </summary>
		private void FillBuffer(int count)
		{
			int offset = 0;
			int read = 0;
			if (count == 1)
			{
				read = stream.ReadByte();
				if (read == -1)
				{
					ThrowEndOfStream();
				}
				buffer[0] = (byte)read;
				return;
			}
			do
			{
				read = stream.Read(buffer, offset, count - offset);
				if (read == 0)
				{
					ThrowEndOfStream();
				}
				offset += read;
			}
			while (offset < count);
		}

		/// <summary>
		/// The field is cleared before closing, so a second Close leaves the stream alone.
		/// </summary>
		public void Close()
		{
			Stream current = stream;
			stream = null;
			if (current != null)
			{
				current.Close();
			}
			buffer = null;
		}

		/// <summary>
		/// Unlike FillBuffer, this stops quietly at end of stream and trims the array to the bytes
		/// actually read, while a negative count throws. Example: asking for 10 bytes with 6 left
		/// yields 6.
		/// </summary>
		public byte[] ReadBytes(int count)
		{
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			byte[] result = new byte[count];
			int offset = 0;
			do
			{
				int read = stream.Read(result, offset, count);
				if (read == 0)
				{
					break;
				}
				offset += read;
				count -= read;
			}
			while (count > 0);
			if (offset != result.Length)
			{
				byte[] trimmed = new byte[offset];
				Buffer.BlockCopy(result, 0, trimmed, 0, offset);
				result = trimmed;
			}
			return result;
		}
	}

	/// <summary>
	/// Open-addressing table from int keys to strings. It uses a power-of-two size and linear
	/// probing that wraps to slot 0, and a slot counts as empty when its text is null.
	/// </summary>
	internal sealed class StringCache
	{
		private CacheEntry[] entries;

		private int count;

		public StringCache()
		{
			entries = new CacheEntry[16];
		}

		/// <summary>
		/// Picks the smallest power of two, at least 16, that is not below twice the capacity,
		/// falling back to 16 if doubling overflows. Example: capacity 20 gives 40, so size 64.
		/// </summary>
		public StringCache(int capacity)
		{
			int size = 16;
			capacity <<= 1;
			while (size < capacity && size > 0)
			{
				size <<= 1;
			}
			if (size < 0)
			{
				size = 16;
			}
			entries = new CacheEntry[size];
		}

		public int GetCount()
		{
			return count;
		}

		/// <summary>
		/// Doubles the table and reinserts every entry at its key's new home slot. If doubling
		/// overflows, nothing changes.
		/// </summary>
		private void Grow()
		{
			CacheEntry[] oldEntries = entries;
			int oldSize = oldEntries.Length;
			int newSize = oldSize * 2;
			if (newSize <= 0)
			{
				return;
			}
			CacheEntry[] newEntries = new CacheEntry[newSize];
			int newCount = 0;
			for (int n = 0; n < oldSize; n++)
			{
				string text = oldEntries[n].text;
				if (text == null)
				{
					continue;
				}
				int hashKey = oldEntries[n].hashKey;
				int slot = hashKey & newSize - 1;
				while (true)
				{
					if (newEntries[slot].text == null)
					{
						newEntries[slot].text = text;
						newEntries[slot].hashKey = hashKey;
						newCount++;
						break;
					}
					slot++;
					if (slot >= newSize)
					{
						slot = 0;
					}
				}
			}
			entries = newEntries;
			count = newCount;
		}

		/// <summary>
		/// Probes from the key's home slot until it meets the key or an empty slot, and returns
		/// null when absent. Store grows the table past half full, which keeps empty slots for the
		/// probe to stop at.
		/// </summary>
		public string Find(int hashKey)
		{
			CacheEntry[] current = entries;
			int size = current.Length;
			int slot = hashKey & size - 1;
			string result = null;
			while (true)
			{
				if (current[slot].hashKey == hashKey)
				{
					result = current[slot].text;
					break;
				}
				if (current[slot].text == null)
				{
					break;
				}
				slot++;
				if (slot >= size)
				{
					slot = 0;
				}
			}
			return result;
		}

		/// <summary>
		/// Overwrites the text when the key is already present; otherwise it takes the first empty
		/// slot and raises count. Example: in 16 slots, the ninth new key grows the table to 32.
		/// </summary>
		public void Store(int hashKey, string text)
		{
			CacheEntry[] current = entries;
			int size = current.Length;
			int limit = size >> 1;
			int slot = hashKey & size - 1;
			while (true)
			{
				int existingKey = current[slot].hashKey;
				bool empty = current[slot].text == null;
				if (existingKey == hashKey || empty)
				{
					current[slot].text = text;
					if (empty)
					{
						current[slot].hashKey = hashKey;
						count++;
						if (count > limit)
						{
							Grow();
						}
					}
					return;
				}
				slot++;
				if (slot >= size)
				{
					slot = 0;
				}
			}
		}

		internal struct CacheEntry
		{
			public int hashKey;

			public string text;
		}
	}
}

/// <summary>
/// Decrypts data in place with a key of at least three bytes. key[1] acts as a salt, and key[0],
/// key[2] and a length-based byte seed a linear congruential generator whose high 16 bits give two
/// keystream bytes per step, low byte first. Each output also XORs in the previous ciphertext byte
/// plus 3, so bytes must be processed in order.
/// </summary>
internal static class StreamCipher
{
	public static byte[] Decrypt(byte[] key, byte[] data)
	{
		byte salt = key[1];
		int length = data.Length;
		// The starting byte depends on the length, so the same bytes decrypt differently at
		// another length. Example: length 5 and salt 0 give 16 ^ 7 = 23.
		byte previous = (byte)(length + 11 ^ salt + 7);
		uint state = (key[0] | (uint)key[2] << 8) + ((uint)previous << 3);
		ushort random = 0;
		for (int n = 0; n < length; n++)
		{
			if ((n & 1) == 0)
			{
				state = state * 214013u + 2531011u;
				random = (ushort)(state >> 16);
			}
			byte streamByte = (byte)random;
			random >>= 8;
			byte current = data[n];
			data[n] = (byte)(current ^ salt ^ previous + 3 ^ streamByte);
			previous = current;
		}
		return data;
	}
}

/// <summary>
/// Computes a 64-bit value from this assembly's public key token, its name and metadata tokens of
/// nested types, and keeps it inside a TeaCipherState after the first computation.
/// </summary>
internal static class IntegrityChecker
{
	private static TeaCipherState state = new TeaCipherState();

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static long ComputeIntegrity()
	{
		// Callers from another assembly, or ones that fail the frame check, get 0, which
		// DecodeString then folds into its key.
		if (Assembly.GetCallingAssembly() != typeof(IntegrityChecker).Assembly || !IsTrustedCaller())
		{
			return 0L;
		}
		// Zero is treated as not yet computed; the constructor passes 0 to EncryptState as the
		// starting state.
		lock (state)
		{
			long result = state.DecryptState();
			if (result == 0L)
			{
				Assembly assembly = Assembly.GetExecutingAssembly();
				List<byte> bytes = new List<byte>();
				AssemblyName name;
				try
				{
					name = assembly.GetName();
				}
				catch
				{
					name = new AssemblyName(assembly.FullName);
				}
				byte[] token = name.GetPublicKeyToken();
				if (token != null && token.Length == 0)
				{
					token = null;
				}
				if (token != null)
				{
					bytes.AddRange(token);
				}
				bytes.AddRange(Encoding.Unicode.GetBytes(name.Name));
				int typeToken = GetToken(typeof(IntegrityChecker));
				int hash = TokenHasherC.ComputeTokenHashC();
				// The type token and the hash are interleaved byte by byte in a fixed order before
				// hashing.
				bytes.Add((byte)(typeToken >> 24));
				bytes.Add((byte)(hash >> 16));
				bytes.Add((byte)(typeToken >> 8));
				bytes.Add((byte)hash);
				bytes.Add((byte)(typeToken >> 16));
				bytes.Add((byte)(hash >> 8));
				bytes.Add((byte)typeToken);
				bytes.Add((byte)(hash >> 24));
				int count = bytes.Count;
				ulong value = 0uL;
				// Mixes each byte into value with add, shift and XOR steps, zeroing each list
				// entry as it goes. Three final shift steps and a constant XOR give the result.
				for (int n = 0; n != count; n++)
				{
					value += bytes[n];
					value += value << 20;
					value ^= value >> 12;
					bytes[n] = 0;
				}
				value += value << 6;
				value ^= value >> 22;
				value += value << 30;
				result = (long)value;
				result ^= -6168917409985401313L;
				// Stored encrypted, so later calls decrypt it instead of recomputing it.
				state.EncryptState(result);
			}
			return result;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool IsTrustedCaller()
	{
		if (!CheckCallerFrame())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Frame 0 is this method and frame 1 is IsTrustedCaller, so frame 3 is whoever called the
	/// method that asked. Its declaring type must belong to this assembly and not be
	/// RuntimeMethodHandle, and disabled inlining keeps those frame positions fixed.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool CheckCallerFrame()
	{
		StackTrace trace = new StackTrace();
		StackFrame frame = trace.GetFrame(3);
		MethodBase method = frame == null ? null : frame.GetMethod();
		Type caller = method == null ? null : method.DeclaringType;
		if (caller == typeof(RuntimeMethodHandle))
		{
			return false;
		}
		if (caller == null)
		{
			return false;
		}
		if (caller.Assembly != typeof(IntegrityChecker).Assembly)
		{
			return false;
		}
		return true;
	}

	private static int GetToken(Type type)
	{
		return type.MetadataToken;
	}

	/// <summary>
	/// The TokenHasher classes combine the metadata tokens of the nested TokenHasher types through
	/// HashMath and call one another, starting from TokenHasherC. The chain ends at TokenHasherE,
	/// which uses tokens only.
	/// </summary>
	private sealed class TokenHasherA
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ComputeTokenHashA()
		{
			return HashMath.CombineHashes(HashMath.CombineHashes(TokenHasherB.ComputeTokenHashB(), HashMath.MixLeft(GetToken(typeof(TokenHasherA)), TokenHasherF.ComputeTokenHashF())), GetToken(typeof(TokenHasherD)));
		}
	}

	private sealed class TokenHasherB
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ComputeTokenHashB()
		{
			return unchecked(HashMath.FoldHashes(HashMath.MixLeft(TokenHasherF.ComputeTokenHashF() ^ -~~-~-~-~-527758449, GetToken(typeof(TokenHasherE))), HashMath.CombineHashes(GetToken(typeof(TokenHasherC)) ^ GetToken(typeof(TokenHasherD)), -~~-~-~-~-353313857)));
		}
	}

	private sealed class TokenHasherC
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ComputeTokenHashC()
		{
			return HashMath.FoldHashes(HashMath.CombineHashes(GetToken(typeof(TokenHasherF)), HashMath.FoldHashes(GetToken(typeof(TokenHasherC)), GetToken(typeof(TokenHasherA)))), TokenHasherD.ComputeTokenHashD());
		}
	}

	private sealed class TokenHasherD
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ComputeTokenHashD()
		{
			return HashMath.MixLeft(GetToken(typeof(TokenHasherD)), HashMath.FoldHashes(HashMath.CombineHashes(GetToken(typeof(TokenHasherA)), GetToken(typeof(TokenHasherC))), HashMath.FoldHashes(GetToken(typeof(TokenHasherB)) ^ unchecked(-~~-~-~-(-~~-1735692906)), TokenHasherA.ComputeTokenHashA())));
		}
	}

	private sealed class TokenHasherE
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ComputeTokenHashE()
		{
			return HashMath.FoldHashes(GetToken(typeof(TokenHasherE)), HashMath.MixLeft(GetToken(typeof(TokenHasherC)), HashMath.CombineHashes(GetToken(typeof(TokenHasherF)), HashMath.FoldHashes(GetToken(typeof(TokenHasherB)), HashMath.MixLeft(GetToken(typeof(TokenHasherA)), GetToken(typeof(TokenHasherD)))))));
		}
	}

	private static class HashMath
	{
		internal static int MixLeft(int left, int right)
		{
			return left ^ right - unchecked(-~~-(-~-~~-408418890));
		}

		internal static int CombineHashes(int left, int right)
		{
			return unchecked(left - ~-(-~~-~-(-~~-169095902)) ^ right + -~~-~-~-(-~~2106282638));
		}

		internal static int FoldHashes(int left, int right)
		{
			return left ^ (right - ~unchecked(-~-(-~~-(-~~-634295438))) ^ left - right);
		}
	}

	/// <summary>
	/// Keeps a 64-bit value only in encrypted form as two ints. The cipher runs 32 rounds that
	/// alternately update the two halves with shifts, XOR and a key word chosen from sum, using the
	/// fixed key from CreateKey.
	/// </summary>
	private sealed class TeaCipherState
	{
		private int low;

		private int high;

		internal TeaCipherState()
		{
			EncryptState(0L);
		}

		private static int[] CreateKey()
		{
			return new int[4] { 0x11111111, 0x22222222, 0x33333333, 0x44444444 };
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal long DecryptState()
		{
			// Calls from another assembly, or ones that fail the frame check, get a fixed constant
			// instead of the stored value.
			if (Assembly.GetCallingAssembly() != typeof(TeaCipherState).Assembly)
			{
				return 2918384L;
			}
			if (!IntegrityChecker.IsTrustedCaller())
			{
				return 2918384L;
			}
			int[] key = CreateKey();
			int first = low;
			int second = high;
			int delta = ~unchecked(-~-(-~~-~-~1640531523));
			int sum = ~unchecked(-~-(-~~-~957401309));
			for (int round = 0; round != 32; round++)
			{
				second -= (first << 4 ^ first >> 5) + first ^ sum + key[sum >> 11 & 3];
				sum -= delta;
				first -= (second << 4 ^ second >> 5) + second ^ sum + key[sum & 3];
			}
			for (int n = 0; n != 4; n++)
			{
				key[n] = 0;
			}
			// The high half comes from second and the low half from first, matching how
			// EncryptState split the value.
			ulong result = (ulong)second << 32;
			result |= (uint)first;
			return (long)result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void EncryptState(long value)
		{
			// Callers that fail either check leave the stored state unchanged.
			if (Assembly.GetCallingAssembly() != typeof(TeaCipherState).Assembly)
			{
				return;
			}
			if (!IntegrityChecker.IsTrustedCaller())
			{
				return;
			}
			int[] key = CreateKey();
			int delta = ~unchecked(-(-~-~~-(-~~1640531527)));
			int first = (int)value;
			int second = (int)(value >> 32);
			int sum = 0;
			for (int round = 0; round != 32; round++)
			{
				first += (second << 4 ^ second >> 5) + second ^ sum + key[sum & 3];
				sum += delta;
				second += (first << 4 ^ first >> 5) + first ^ sum + key[sum >> 11 & 3];
			}
			for (int n = 0; n != 4; n++)
			{
				key[n] = 0;
			}
			low = first;
			high = second;
		}
	}

	private sealed class TokenHasherF
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ComputeTokenHashF()
		{
			return HashMath.MixLeft(GetToken(typeof(TokenHasherB)), GetToken(typeof(TokenHasherE)) ^ HashMath.CombineHashes(GetToken(typeof(TokenHasherF)), HashMath.FoldHashes(GetToken(typeof(TokenHasherD)), TokenHasherE.ComputeTokenHashE())));
		}
	}
}
