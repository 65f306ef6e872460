/*
 * Carries an uploaded file as an ASP.NET Core IFormFile, together with its name, type and path.
 * Only the key properties Sequencia, Empresa, Revenda, NroOs and NroSg carry Column attributes
 * naming their upper-case columns.
 */
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara
{
    public class SgArquivoClaraModel
    {
        public IFormFile Arquivo { get; set; }
        public string NomeArquivo { get; set; }

        [Column("SEQUENCIA")]
        public int Sequencia { get; set; }

        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Column("NRO_OS")]
        public int NroOs { get; set; }

        [Column("NRO_SG")]
        public long NroSg { get; set; }
        public string TipoArquivo { get; set; }
        public string CaminhoArquivo { get; set; }
    }
}
