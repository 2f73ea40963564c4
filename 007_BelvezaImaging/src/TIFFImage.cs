using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;

namespace Belveza.Imaging
{
	/// <summary>
	/// loads, saves and creates tiff imagefiles
	/// currently only scanner TIFFs are supported
	/// </summary>
	public class TIFFImage
	{
		#region Properties
		/// <summary>
		/// gets/sets the current directory/ifd of the TIFF file
		/// </summary>
		public TIFFDirectory CurrentDirectory
		{
			get { return m_currentdirectory; }
			set {m_currentdirectory = value;}
		}

		/// <summary>
		/// gets the directories of the tiff file
		/// </summary>
		public TIFFDirectoryCollection Directories
		{
			get { return m_directories; }
		}

		/// <summary>
		/// the filename of the tiff file
		/// </summary>
		public string FileName
		{
			get {return m_filename;}
			set {m_filename = value;}
		}
		/// <summary>
		/// gets the bitmap data for the current image directory
		/// </summary>
		/// <returns></returns>
		public MemoryStream GetImageData()
		{
			MemoryStream ms = new MemoryStream();
			if(m_currentdirectory != null)
			{
				TIFFDirectoryEntry stripo = m_currentdirectory[TIFFTag.StripOffsets];
				TIFFDirectoryEntry stripb = m_currentdirectory[TIFFTag.StripByteCounts];
				if(stripo != null && stripb != null)
				{
					// get the arrays of offsets and byte-lengths
					int vc = stripb.ValueCount;
					int[] sCount = vc == 1 ? new int[1]{(int)stripb.Value} : (int[])stripb.Value;
					int[] sOffset = vc == 1 ? new int[1]{(int)stripo.Value} : (int[])stripo.Value;
					
					// read in the data byte by byte
					for(int i=0;i<sOffset.Length && i<sCount.Length;i++)
					{
						if(sOffset[i] < 0 || sCount[i] < 0 || sCount[i] > m_filestream.Length - sOffset[i])
							throw new InvalidDataException("Strip lies outside the file.");
						byte[] buffer = new byte[sCount[i]];
						m_filestream.Position = sOffset[i];
						int df = m_filestream.Read(buffer, 0, buffer.Length);
						ms.Write(buffer, 0, buffer.Length);
					}
				}
			}
			return ms;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Loads a TIFF file from the specified filename
		/// </summary>
		public void Load()
		{
			Load(m_filename);
		}

		/// <summary>
		/// Loads a TIFF file from the specified filename
		/// </summary>
		/// <param name="filename"></param>
		public void Load(string filename)
		{
			FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
			Load(fs);
			m_filename = filename;
		}

		/// <summary>
		/// Loads a TIFF file from the specified input stream
		/// </summary>
		/// <param name="stm"></param>
		public void Load(Stream stm)
		{
			// read in the header:
			TiffHeader hdr = new TiffHeader();
			byte[] byteheader = new byte[Marshal.SizeOf(typeof(TiffHeader))];
			GCHandle headerg = GCHandle.Alloc(byteheader, GCHandleType.Pinned);

			StreamReader sr = new StreamReader(stm);
			if(stm.Read(byteheader, 0, byteheader.Length) == byteheader.Length)
			{
				hdr = (TiffHeader)Marshal.PtrToStructure(headerg.AddrOfPinnedObject(), typeof(TiffHeader));

				// get TIFF directory offset:
				readTiffDirectory(hdr.Offset, sr);

				// set the current frame to the first one
				SetFrameIndex(0);
			}
			headerg.Free();
			m_filestream = stm;
			// keep the image data of every directory for saving
			foreach(TIFFDirectory dir in m_directories)
			{
				m_currentdirectory = dir;
				dir.ImageData = GetImageData().ToArray();
			}
			SetFrameIndex(0);
		}

		/// <summary>
		/// saves the tiff file to the given stream
		/// </summary>
		/// <param name="fileName"></param>
		public void Save(string fileName)
		{
			using(FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
			{
				Save(fs);
			}
		}

		/// <summary>
		/// saves the tiff file to the given stream
		/// </summary>
		/// <param name="stm"></param>
		public void Save(Stream stm)
		{
			TiffHeader hdr = new TiffHeader();
			hdr.ByteOrder1 = 'I';
			hdr.ByteOrder2 = 'I';
			hdr.Ident = 42;
			hdr.Offset = Marshal.SizeOf(typeof(TiffHeader)) + m_directories[0].ImageData.Length;
			byte[] data = new byte[Marshal.SizeOf(typeof(TiffHeader))];
			GCHandle gc = GCHandle.Alloc(data, GCHandleType.Pinned);
			Marshal.StructureToPtr(hdr, gc.AddrOfPinnedObject(), false);
			stm.Write(data, 0, data.Length);
			gc.Free();
			
			// now put in all the image data...
			for(int d=0;d<m_directories.Count;d++)
			{
				TIFFDirectory dir = m_directories[d];
				long pos = stm.Position;
				stm.Write(dir.ImageData, 0, dir.ImageData.Length);
				dir.Add(new TIFFDirectoryEntry(TIFFTag.StripByteCounts, dir.ImageData.Length));
				dir.Add(new TIFFDirectoryEntry(TIFFTag.StripOffsets, (int)pos));
				// the strips were joined into one
				if(dir[TIFFTag.ImageLength] != null)
					dir.Add(new TIFFDirectoryEntry(TIFFTag.RowsPerStrip, Convert.ToInt32(dir[TIFFTag.ImageLength].Value)));
				writeTiffDirectory(dir, stm, d + 1 < m_directories.Count ? m_directories[d + 1].ImageData.Length : -1);
			}
			// and flush
			stm.Flush();
		}

		// writes the specified TIFF directory to the specified stream
		private void writeTiffDirectory(TIFFDirectory dir, Stream stm, int nextImageLength)
		{
			// get the count 
			short count = (short)dir.Count;
			
			// allocate byte data
			byte[] buffer = new byte[2];
			
			// allocate a handle and store the number
			GCHandle gc = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			Marshal.WriteInt16(gc.AddrOfPinnedObject(), count);
			gc.Free();

			// write this
			stm.Write(buffer, 0, buffer.Length);

			// now iterate over all elements
			int tmpoffset = 0;
			long extoffset = stm.Position + (Marshal.SizeOf(typeof(IFDEntry)) * count) + 4;	// after the next directory offset
			buffer = new byte[Marshal.SizeOf(typeof(IFDEntry))];
			gc = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			ArrayList al = new ArrayList();				// for external data
			foreach(TIFFDirectoryEntry entry in dir)
			{
				IFDEntry ifd = new IFDEntry();
				ifd.Tag = (short)entry.Tag;
				ifd.ValueCount = entry.ValueCount;
				ifd.Type = (short)entry.Type;

				if(entry.TotalLength <= 4)
				{
					if(entry.Value is short)
						ifd.Offset = (short)entry.Value;
					else if(entry.Value is int)
						ifd.Offset = (int)entry.Value;
					else if(entry.Value is string || entry.Value is Array)
						ifd.Offset = BitConverter.ToInt32(getValueBytes(entry, 4), 0);
				}
				else
				{
					ifd.Offset = (int)extoffset;
					if(entry.Value is double)
					{
						Fraction myfraction = new Fraction((double)entry.Value);
						RationalValue val = new RationalValue();
						val.Denominator = (int)myfraction.Denominator;
						val.Numerator = (int)myfraction.Numerator;
						al.Add(val);
						extoffset += Marshal.SizeOf(typeof(RationalValue));
					}
					else
					{
						byte[] ext = getValueBytes(entry, entry.TotalLength);
						al.Add(ext);
						extoffset += ext.Length;
					}
				}
				Marshal.StructureToPtr(ifd, gc.AddrOfPinnedObject(), false);
				stm.Write(buffer, 0, buffer.Length);
			}
			gc.Free();
			// offset of the next directory, which follows the next image data (0: last directory)
			buffer = BitConverter.GetBytes(nextImageLength < 0 ? 0 : (int)extoffset + nextImageLength);
			stm.Write(buffer, 0, buffer.Length);
			object[] objs = al.ToArray();
			for(int i=0;i<objs.Length;i++)
			{
				if(objs[i] is byte[])
				{
					stm.Write((byte[])objs[i], 0, ((byte[])objs[i]).Length);
					continue;
				}
				buffer = new byte[Marshal.SizeOf(objs[i].GetType())];
				gc = GCHandle.Alloc(buffer, GCHandleType.Pinned);
				Marshal.StructureToPtr(objs[i], gc.AddrOfPinnedObject(), false);
				stm.Write(buffer, 0, buffer.Length);
				gc.Free();
			}
		}
		// the bytes of a string or array value (strings ASCII with NUL, rationals as fractions), padded to length
		private byte[] getValueBytes(TIFFDirectoryEntry entry, int length)
		{
			MemoryStream ms = new MemoryStream();
			if(entry.Value is string)
				ms.Write(ASCIIEncoding.ASCII.GetBytes((string)entry.Value), 0, ((string)entry.Value).Length);
			else if(entry.Value is Array)
			{
				foreach(object o in (Array)entry.Value)
				{
					if(o is double)
					{
						Fraction f = new Fraction((double)o);
						ms.Write(BitConverter.GetBytes((int)f.Numerator), 0, 4);
						ms.Write(BitConverter.GetBytes((int)f.Denominator), 0, 4);
					}
					else if(o is byte)
						ms.WriteByte((byte)o);
					else if(o is short)
						ms.Write(BitConverter.GetBytes((short)o), 0, 2);
					else
						ms.Write(BitConverter.GetBytes(Convert.ToInt32(o)), 0, 4);
				}
			}
			ms.SetLength(Math.Max(length, 4));
			return ms.ToArray();
		}

		private void readTiffDirectory(int offset, StreamReader reader)
		{
			long newoffset = offset;
			
			if(newoffset >= 0 && newoffset <= reader.BaseStream.Length)			// to avoid exception
			{
				reader.BaseStream.Position = newoffset;
				TIFFDirectory oDir = new TIFFDirectory();

				// first the number of IFDs must be read in (2 bytes)

				oDir.DesiredEntryCount = readInt16(reader);

				// now read IFDs...

				IFDEntry dummy;
				byte[] buffer = new byte[Marshal.SizeOf((dummy = new IFDEntry()))];
				GCHandle ifdhandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
				for(int i=0;i<oDir.DesiredEntryCount;i++)
				{
					// read the byte array
					int rds = reader.BaseStream.Read(buffer, 0, buffer.Length);

					// copy to structure
					dummy = (IFDEntry)Marshal.PtrToStructure(ifdhandle.AddrOfPinnedObject(), typeof(IFDEntry));
					TIFFDirectoryEntry entry = new TIFFDirectoryEntry();
					entry.Tag = (TIFFTag)dummy.Tag;
					entry.Offset = dummy.Offset;
					entry.Type = (TIFFType)dummy.Type;
					entry.Index = i;
					entry.ValueCount = dummy.ValueCount;
					if(entry.ValueCount < 0)
						throw new InvalidDataException("Invalid value count in TIFF directory entry.");
					if(entry.TotalLength <= 4)
					{
						if(entry.Type == TIFFType.ASCII)
							entry.Value = ASCIIEncoding.ASCII.GetString(buffer, 8, entry.TotalLength - 1);
						else
							entry.Value = entry.Offset;
					}
					else
					{
						newoffset = reader.BaseStream.Position;
						if(entry.Offset < 0 || entry.Offset > reader.BaseStream.Length)
							throw new InvalidDataException("Value offset lies outside the file.");
						reader.BaseStream.Position = entry.Offset;
						readValues(entry, reader);
						reader.BaseStream.Position = newoffset;
					}
					oDir.Add(entry);				
				}
				ifdhandle.Free();

				m_directories.Add(oDir);

				// the offset of the next directory follows the entries
				int next = readInt32(reader);
				if(next > 0 && next != offset)
					readTiffDirectory(next, reader);
			}
		}
		private short readInt16(StreamReader reader)
		{
			short tmp = 0;
			byte[] data = new byte[Marshal.SizeOf(tmp)];
			
			GCHandle rhandle = GCHandle.Alloc(data, GCHandleType.Pinned);
			reader.BaseStream.Read(data, 0, data.Length);
			tmp = Marshal.ReadInt16(rhandle.AddrOfPinnedObject());
			rhandle.Free();

			return tmp;
		}
		private int readInt32(StreamReader reader)
		{
			int tmp = 0;
			byte[] data = new byte[Marshal.SizeOf(tmp)];

			GCHandle rhandle = GCHandle.Alloc(data, GCHandleType.Pinned);
			reader.BaseStream.Read(data, 0, data.Length);
			tmp = Marshal.ReadInt32(rhandle.AddrOfPinnedObject());
			rhandle.Free();

			return tmp;
		}

		private void readValues(TIFFDirectoryEntry entry, StreamReader reader)
		{
			int size = entry.TypeLength;
			Type t = null;
			object res = null;
			switch(entry.Type)
			{
				case TIFFType.ASCII:
					t = typeof(string);	
					break;
				case TIFFType.Byte:
					t = typeof(byte);	
					break;
				case TIFFType.Short:
					t = typeof(short);	
					break;
				case TIFFType.Long:
					t = typeof(int);	
					break;
				case TIFFType.Rational:
					t = typeof(double);	
					break;
			}
			if(t != null)
			{
				long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
				if(entry.ValueCount < 0 || (long)entry.ValueCount * size > remaining
					|| entry.TotalLength < 0 || entry.TotalLength > remaining)
					throw new InvalidDataException("TIFF directory entry values exceed the file.");
				if(entry.Type == TIFFType.ASCII)
				{
					byte[] bytes = new byte[entry.TotalLength];
					reader.BaseStream.Read(bytes, 0, bytes.Length);
					res = ASCIIEncoding.ASCII.GetString(bytes);
					res = ((string)res).Replace("\0", "");
				}
				else
				{
					Array arr = Array.CreateInstance(t, entry.ValueCount);
					byte[] data = new byte[size];
					GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
					for(int i=0;i<entry.ValueCount;i++)
					{
						int len = reader.BaseStream.Read(data, 0, data.Length);

						if(t == typeof(byte))
							res = data[0];
						else if(t == typeof(short))
							res = Marshal.ReadInt16(handle.AddrOfPinnedObject());
						else if(t == typeof(int))
							res = Marshal.ReadInt32(handle.AddrOfPinnedObject());
						else if(t == typeof(double))
						{
							int facnum = Marshal.ReadInt32(handle.AddrOfPinnedObject());
							int facden = Marshal.ReadInt32(handle.AddrOfPinnedObject(), 4);
							res = ((double)facnum / (double)facden);
						}
						arr.SetValue(res, i);
					}
					handle.Free();
					res = arr.Length > 1 ? arr : arr.GetValue(0);
				}
			}
			entry.Value = res;
		}

		/// <summary>
		/// this function sets the current frame
		/// </summary>
		/// <param name="index"></param>
		public void SetFrameIndex(int index)
		{
			if(index < m_directories.Count)
			{
				m_currentdirectory = m_directories[index];
			}
		}
		#endregion
		private TIFFDirectoryCollection m_directories = new TIFFDirectoryCollection();
		private string			m_filename = "";
		private TIFFDirectory	m_currentdirectory = null;
		private Stream m_filestream = null;
	}
}
