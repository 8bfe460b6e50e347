using System.Runtime.InteropServices;
using System.IO;

namespace Lanbevel.Communication.PreAudioClient.Tools.Audio
{
    /// <summary>
    /// A thin wrapper around the WinMM PlaySound function.
    /// </summary>
    public class WSound
    {
        public enum SoundFlags
        {
            SND_SYNC = 0x0000,        // Spielen des Sounds synchron, 
            //die Funktion kehrt erst nach Ende des Spielvorgangs zurück.
            SND_ASYNC = 0x0001,       // Spielen des Sounds asynchron, 
            //die Funktion kehrt vor Ende des Spielvorgangs zurück.
            SND_NODEFAULT = 0x0002,   // Spielt keinen Defaultsound,
            //wenn der gewünschte nicht gefunden wird, wird keiner gespielt.
            SND_MEMORY = 0x0004,      // Der im Parameter ährname Speicherbereich enthält
            //ein Image des Sounds.
            SND_LOOP = 0x0008,        // Soll der Sound solange gespielt werden,
            //bis er explizit vom Prozeß gestoppt wird
            //(siehe PlaySound( NULL, NULL, SND_PURGE )).
            //Dieses Flag muẞ in Verbindung mit SND_ASYNC 
            //angegeben werden.
            SND_NOSTOP = 0x0010,      // Der gerade gespielte Sound wird nicht gestoppt, wenn mit
            //der Funktion ein neuerlicher Start versucht wird.
            SND_NOWAIT = 0x00002000,  // Die Funktion kehrt sofort zurück, wenn der Sound nicht
            //gespielt werden kann (bei kleinen Multimedia-Systemen,
            //wenn der Treiber noch von einem anderen Prozeß belegt wird.
            SND_ALIAS = 0x00010000,   // 'pszSound' ist kein Dateiname, sondern ein in WIN.INI 
            //registrierter Aliasname.
            SND_ALIAS_ID = 0x00110000, // 'pszSound' ist ein Alias-Indentifier.
            SND_FILENAME = 0x00020000, // Bei dem Sound handelt es sich um einen gewöhnliche Datei.
            /// <summary>
            /// This value combines 0x40000 with the SND_MEMORY bit (0x0004).
            /// </summary>
            SND_RESOURCE = 0x00040004, // 'pszSound' is a resource identifier; 'hmod' must
                               // identify the instance of the application
                               // that contains the resource.  (See LoadResource()
                               // for more about resources.)

            SND_PURGE = 0x0040, // Purge all non-static sounds for task
        }
        /// <summary>
        /// PlaySound returns false when the sound cannot be played, and none of the Play overloads
        /// check this result.
        /// </summary>
        [DllImport("WinMM.dll")]
        public static extern bool PlaySound(string fname, int Mod, int flag);
        
        public WSound()
        {
        }

        public static void Play(string fname)
        {
            // A flag value of 0 means SND_SYNC, so this call blocks until playback ends.
            Play(fname, 0);
        }

        public static void Play(string fname, int soundFlags)
        {
            PlaySound(fname, 0, soundFlags);
        }

        public static void Play(WaveFile waveFile)
        {
            Play(waveFile, 0);
        }
        /// <summary>
        /// Writes the wave to a new temporary file and plays it by path. The temporary file is
        /// never deleted here, and with SND_ASYNC it has to stay until playback ends anyway.
        /// </summary>
        public static void Play(WaveFile waveFile, int soundFlags)
        {
            if (waveFile == null)
            {
                return;
            }
            string fileName = System.IO.Path.GetTempFileName();
            FileStream outStream = new FileStream(fileName, FileMode.OpenOrCreate);
            waveFile.Write(outStream);
            outStream.Close();
            Play( fileName, soundFlags);
        }

        public static void StopPlay()
        {
            // With a null sound name and SND_PURGE, the sounds that are playing are stopped.
            PlaySound(null, 0, (int)SoundFlags.SND_PURGE);
        }
    }
}
