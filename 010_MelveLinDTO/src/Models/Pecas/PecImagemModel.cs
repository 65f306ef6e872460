/*
 * Holds one image record whose Imagem setter takes a file path and stores that file's content as
 * Base64, so the getter returns encoded bytes rather than the path.
 */
using System;
using System.IO;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecImagemModel 
    {
        #region PROPRIEDADES
        private string imagem;
        public int IdFoto { get; set; }
        public DateTime DataInclusao { get; set; }
        public string Item { get; set; }
        public string Imagem 
        {
            get => imagem;
            set 
            {
                 // Backslashes become forward slashes before the existence check, and a null value
                 // throws here.
                 value = value.Replace('\\', '/');
                // If no file exists at the path, the stored value stays as it was, which starts as
                // null.
                if (File.Exists(value))
                {
                    imagem = Convert.ToBase64String(File.ReadAllBytes(value));
                }
            }
        }
        public char Capa { get; set; }        
        #endregion
    }
}
