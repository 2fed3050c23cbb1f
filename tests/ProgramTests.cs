/*
 * Runs the program's entry point in-process on temporary files, captures what it prints, and
 * checks both the printed report and how the input file is rewritten in place. Lance swaps
 * Console.Out for a StringWriter around each run, and the error test also moves the working
 * directory to an empty temporary folder.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace AlgoMotCreux.Tests {
    // One class: these tests set the process's Console output and working directory.
    public class ProgramTests {
        private static String Lance(params String[] args) {
            TextWriter ancien = Console.Out;
            StringWriter sortie = new StringWriter();
            Console.SetOut(sortie);
            try {
                // Main receives the whole string array as its single argument, hence the wrapping
                // object array; an empty args array covers the no-parameter case.
                typeof(BRIDATOPrepareTextPourIndexation).Assembly.EntryPoint.Invoke(null, new object[] { args });
            } finally {
                // Restored in finally so that an exception from the entry point does not leave
                // later output redirected.
                Console.SetOut(ancien);
            }
            return sortie.ToString();
        }

        [Fact]
        public void IndexeLeFichierSansMotsCreux() {
            String fichier = Path.GetTempFileName();
            // Le Chat et le chat noir,vert x 3,14 l'arbre ÉTÉ École Vous
            File.WriteAllBytes(fichier, Encoding.Latin1.GetBytes(
                "Le Chat et le chat noir,vert x 3,14 l\u0092arbre \u00C9T\u00C9 \u00C9cole Vous"));
            try {
                String sortie = Lance(fichier);
                Assert.Contains("6 mots en ", sortie);
                // The file is overwritten with lowercased words, one chat for two occurrences,
                // separated by spaces and ending with a NUL byte; these six words match the
                // reported count.
                Assert.Equal(Encoding.Latin1.GetBytes("chat noir vert 3,14 arbre \u00E9cole \0"),
                    File.ReadAllBytes(fichier));
            } finally {
                File.Delete(fichier);
            }
        }

        [Fact]
        public void SignaleLesErreurs() {
            Assert.Contains("Aucun paramètre reçu. Nom du fichier à indexer obligatoire.", Lance());

            String dossier = Directory.CreateTempSubdirectory().FullName;
            String absent = Path.Combine(dossier, "absent.txt");
            String sortie = Lance(absent);
            Assert.Contains("Fichier " + absent + " introuvable.", sortie);
            Assert.DoesNotContain("mots en ", sortie);
            // A missing input file must not be created by the run.
            Assert.False(File.Exists(absent));
            absent = Path.Combine(dossier, "absent", "absent.txt");
            Assert.Contains("Fichier " + absent + " introuvable.", Lance(absent));

            String ancienDossier = Directory.GetCurrentDirectory();
            String fichier = Path.Combine(dossier, "texte.txt");
            File.WriteAllBytes(fichier, Encoding.Latin1.GetBytes("Le chat"));
            // The temporary folder holds no MotsCreux.TXT, so the run reports it missing yet still
            // counts both words.
            Directory.SetCurrentDirectory(dossier);
            try {
                sortie = Lance(fichier);
            } finally {
                Directory.SetCurrentDirectory(ancienDossier);
                // Deleting recursively also removes texte.txt.
                Directory.Delete(dossier, true);
            }
            Assert.Contains("MotsCreux.TXT introuvable, aucun mots creux pris en charge.", sortie);
            Assert.Contains("2 mots en ", sortie);
        }
    }
}
