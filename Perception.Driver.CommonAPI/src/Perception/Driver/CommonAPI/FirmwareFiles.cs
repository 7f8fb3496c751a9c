/*
 * Two small readers pull data out of files on disk: IniFile fetches one string from a Windows INI
 * file through GetPrivateProfileString, and pEswFile copies one named stream out of an NSS storage
 * file into a new plain file.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Perception.NSS;
using Perception.Win32;

namespace Perception.Driver.CommonAPI
{
  // INI file
  internal class IniFile
  {
    private string m_strFile;

    public IniFile(string strFile) { m_strFile = strFile; }

    internal bool GetStringValue(String section, String keyname,
      ref String stringValue)
    {
      StringBuilder pBuffer = new StringBuilder(255);
      // The caller's current value is passed as the default and is left untouched when nothing is
      // read; the buffer holds 255 characters, so longer values come back shortened.
      int      nResult = Kernel32.GetPrivateProfileString(section, keyname,
        stringValue, pBuffer, 255, m_strFile);
      if (nResult > 0)
      {
        // Leading and trailing NUL characters are stripped, while other whitespace stays.
        stringValue = pBuffer.ToString().Trim(new char[] { '\0' });
      }
      return (nResult > 0);
    }
  }

  // ESW file
  internal class pEswFile
  {
    private string m_strFileName;
    public pEswFile(string fileName)
    {
      m_strFileName = fileName;
    }   
    internal bool ExtractToFile(string element, string fileName)
    {
      var nssFiles = new NSSFiles();
      INSSStorage storage;
      nssFiles.OpenStorage(m_strFileName, nssFlags.READ, out storage);
      if (storage == null)
      {
        return false;
      }

      INSSStream stream;
      // Open document file
      storage.OpenStream(element, nssFlags.READ, out stream);
      if(stream == null)
      {
        return false;
      }

      FileStream resFile = File.Create(fileName);

      // Copy content of Stream to file
      string strSourceName;
      long filesize, size;
      nssFlags streamFlags;
      stream.GetInfo(out strSourceName, out streamFlags, out filesize, out size);
	   
      byte[] buf = new byte[filesize];
      int nLen;
      // The whole stream is read in one call into a buffer sized from GetInfo, and only the nLen
      // bytes actually read are written out.
      stream.Read(buf, (int)filesize, out nLen);
      resFile.Write(buf, 0, nLen);
      buf = null;
        
      resFile.Close();
      return true;
    }
  }
}
