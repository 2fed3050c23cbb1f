/*
 * Turns a text file into a list of distinct lowercase words to index, minus a stop-word list, and
 * writes them back as one space-separated line. The constructor loads the stop words from
 * MotsCreux.TXT. getContenuPourIndexation then reads the target file byte by byte, uses
 * charactereValide to split it into tokens and passes each token to ajouteMot. Main then has
 * exportMots write the result into the same file it read.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;

namespace AlgoMotCreux {
    public class BRIDATOPrepareTextPourIndexation {
        /// <summary>
        /// Classification of the previous byte, so that '.' or ',' is kept only when it directly
        /// follows a digit.
        /// </summary>
        private byte charactereAvant;
        /// <summary>
        /// Lowercase stop words loaded once; empty if MotsCreux.TXT is missing.
        /// </summary>
        private List<String> motsCreux;
        private List<String> motsAIndexer;
        public BRIDATOPrepareTextPourIndexation() {
            this.motsCreux = this.chargeMotsCreux();
        }
        public String[] getContenuPourIndexation(String sNomFichier) {
            // Reset on each call; duplicates are only removed at the return.
            this.motsAIndexer = new List<String>();
            try {
                byte[] aTexte = this.chargeFichier(sNomFichier);
                String sTemp = "";
                foreach (byte charact in aTexte) {
                    // A 0x20 result ends the current token; any other result means the byte
                    // belongs to the word.
                    byte charactCourant = this.charactereValide(charact);
                    if (charactCourant == 32) { // un separateur
                        this.ajouteMot(sTemp);
                        sTemp = "";
                    } else {
                        // Convert.ToChar maps the byte to the char with the same code, so
                        // single-byte text is not decoded by any encoding.
                        sTemp += Convert.ToChar(charact);
                    }
                    // The classified value is stored, not the raw byte, so after any separator the
                    // decimal-separator rule sees 0x20.
                    this.charactereAvant = charactCourant;
                }
                // Flushes the last token when the file doesn't end with a separator.
                this.ajouteMot(sTemp);
            } catch (FileNotFoundException e) {
                Console.WriteLine("Fichier " + e.FileName + " introuvable.");
                // A null result tells Main to stop without exporting.
                return null;
            } catch (DirectoryNotFoundException) {
                Console.WriteLine("Fichier " + Path.GetFullPath(sNomFichier) + " introuvable.");
                return null;
            }
            // sans doublon
            return this.motsAIndexer.Distinct().ToArray();
        }
        private void ajouteMot(String unMot) {
            // Tokens of a single character, such as "a" or "5", are never indexed.
            if (unMot.Trim().Length > 1) {
                unMot = unMot.ToLower(); // toujours en minuscules
                // Both sides are lowercase, so the stop-word match is case-insensitive.
                if (!this.motsCreux.Contains(unMot)) {
                    this.motsAIndexer.Add(unMot);
                }
            }
        }
        private byte[] chargeFichier(String sNomFichier) {
            FileStream tStream = new FileStream(sNomFichier, FileMode.Open);
            byte[] aTexte = new byte[tStream.Length];
            int iNombre = (int)tStream.Length;
            int iOffset = 0;
            // Read may return fewer bytes than asked, so it loops until the whole length is read
            // or Read returns 0.
            while (iNombre > 0) {
                int iRes = tStream.Read(aTexte, iOffset, iNombre);
                if (iRes == 0)
                    break;
                iOffset += iRes;
                iNombre -= iRes;
            }
            tStream.Close();
            return aTexte;
        }
        private List<String> chargeMotsCreux() {
            List<String> motsCreux = new List<string>();
            try {
                byte[] aTexte = this.chargeFichier("MotsCreux.TXT");
                String sTemp = "";
                foreach (byte charact in aTexte) {
                    // Splits on CR and on LF, so a CRLF pair yields an empty token, which the
                    // length check skips.
                    if (charact == 13 || charact == 10) {
                        if (sTemp.Length > 0)
                            motsCreux.Add(sTemp.ToLower()); // les minuscules
                        sTemp = "";
                    } else
                        sTemp += Convert.ToChar(charact);
                }
                if (sTemp.Length > 0)
                    motsCreux.Add(sTemp.ToLower());
            } catch (FileNotFoundException e) {
                Console.WriteLine("Fichier " + e.FileName + " introuvable, aucun mots creux pris en charge.");
            }
            return motsCreux;
        }
        /// <summary>
        /// Digits and ASCII letters are kept. '.' or ',' is kept only after a digit, so "3,5" stays
        /// one token but "fin." gives "fin". Byte 0x92 and all other ASCII bytes become the
        /// separator 0x20, and bytes above 0x7f are kept.
        /// </summary>
        private byte charactereValide(byte charact) {
            // chiffres
            if (charact > 0x2f && charact < 0x3a)
                return charact;
            // maj
            if (charact > 0x40 && charact < 0x5b)
                return charact;
            // min
            if (charact > 0x60 && charact < 0x7b)
                return charact;
            // separateur numerique
            if ((charact == 0x2E || charact == 0x2C) //. ou ,  
                && this.charactereAvant > 0x2f && this.charactereAvant < 0x3a)
                return charact;
            // apostrophe
            if (charact == 0x92)
                return 0x20;
            // caractere special
            if (charact > 0x7f)
                return charact;
            // le reste par defaut est un separateur
            return 0x20;
        }
        public void exportMots(String[] mots, String fichierResultat) {
            FileStream tStream = new FileStream(fichierResultat, FileMode.Create);
            // Each word takes its length plus one space, and one more byte ends the buffer:
            // ["ab","cde"] gives 3+4+1 = 8 bytes, "ab cde " then 0x00.
            int iNbrOctet = mots.Select(T=>T.Length+1).Sum() + 1;
            byte[] aTexte = new byte[iNbrOctet];
            int iIndex = 0;
            int iOffset = 0;
            foreach (String sMot in mots) {
                for (iIndex = 0; iIndex < sMot.Length; iIndex++)
                    aTexte[iIndex + iOffset] = (byte)sMot[iIndex];
                aTexte[iIndex + iOffset] = 0x20;
                iOffset = iIndex + iOffset + 1;
            }
            aTexte[iNbrOctet - 1] = 0x00;
            tStream.Write(aTexte, 0, iNbrOctet);

            tStream.Close();
        }
    }

    class Program {
        static void Main(string[] args) {
            if (args.Length == 0) {
                Console.WriteLine("Aucun paramètre reçu. Nom du fichier à indexer obligatoire.");
                return;
            }
            String inputFile = args[0];
            
            Console.WriteLine("Indexation de " + inputFile);
            Console.WriteLine("Veuillez patienter ...");            
            
            BRIDATOPrepareTextPourIndexation posteInput = new BRIDATOPrepareTextPourIndexation();
            Stopwatch t = new Stopwatch();
            t.Start();
            String[] liste = posteInput.getContenuPourIndexation(inputFile);
            if (liste == null)
                return;
            // FileMode.Create in exportMots replaces the contents of the file that was just
            // indexed.
            posteInput.exportMots(liste, inputFile);
            t.Stop();
            // The timing covers reading, filtering and export, but not loading the stop words,
            // which happens in the constructor.
            Console.WriteLine(liste.Length + " mots en " + t.ElapsedMilliseconds + " ms");
        }
    }
}
