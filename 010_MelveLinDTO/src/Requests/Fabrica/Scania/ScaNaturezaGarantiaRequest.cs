/*
 * Validates the fields of a ScaNaturezaGarantia record and turns them into a
 * ScaNaturezaGarantiaModel through CriarModelo, which copies the six fields and derives
 * DtaInativacao from StatusCadastro.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaNaturezaGarantiaRequest
    {
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("COD_FABRICANTE")]
        public int CodFabricante { get; set; }

        [Required]
        [MaxLength(5)]
        [Column("COD_NATUREZA_GARANTIA")]
        public string CodNaturezaGarantia { get; set; }

        [Required]
        [MaxLength(100)]
        [Column("DESC_NATUREZA_GARANTIA")]
        public string DescNaturezaGarantia { get; set; }

        [MaxLength(2)]
        [Column("COD_CARACTERIZACAO")]
        public string CodCaracterizacao { get; set; }

        [Required]
        [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S -> Sim ou N -> Não são permitidos")]
        [Column("STATUS_NATUREZA")]
        public char StatusNatureza { get; set; }

        [Required]
        [RegularExpression(@"[AI]", ErrorMessage = "Apenas os caracteres A -> Ativo ou I -> Inativo são permitidos")]
        [Column("STATUS_CADASTRO")]
        public char StatusCadastro { get; set; }

        /// <summary>
        /// Builds a new model on each call and reads no stored date, so an already inactive record
        /// gets a fresh timestamp whenever it is converted again.
        /// </summary>
        public ScaNaturezaGarantiaModel CriarModelo()
        {
            var response = new ScaNaturezaGarantiaModel
            {
                CodCaracterizacao = CodCaracterizacao,
                CodFabricante = CodFabricante,
                CodNaturezaGarantia = CodNaturezaGarantia,
                DescNaturezaGarantia = DescNaturezaGarantia,
                StatusCadastro = StatusCadastro,
                StatusNatureza = StatusNatureza
            };

            // The char comparison is case-sensitive: 'I' stamps DateTime.Now in local time, while
            // 'A' or any other value, including 'i', leaves DtaInativacao null.
            if ('I'.Equals(StatusCadastro))
            {
                response.DtaInativacao = DateTime.Now;
            }
            else
            {
                response.DtaInativacao = null;
            }

            return response;
        }
    }
}
