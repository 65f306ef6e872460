/*
 * Bundles the accessory report rows with a file name and file content typed as object.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class GestaoAcessoriosArquivoResult
    {
        public List<GestaoAcessoriosResult> ListaItens { get; set; }
        public string NomeArquivo { get; set; }
        public object Arquivo { get; set; }
    }
}
