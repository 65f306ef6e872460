/*
 * Models for problem locations: a row made of empresa, localizacao and a description, and a search
 * request that extends BuscaSelRegistro with a required Empresa.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiLocalizacaoProblemaModel
    {
        /// <summary>
        /// Required on a plain int never fails, because an int always has a value, 0 when omitted.
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        public int empresa { get; set; }

        [Column("LOCALIZACAO")]
        public int localizacao { get; set; }

        [Column("DES_LOCALIZACAO")]
        public string desLocalizacao { get; set; }
    }

    public class SelRegistroLocalizacaoProblemaRequest : BuscaSelRegistro
    {
        [Required]
        public int Empresa { get; set; }
    }
}
