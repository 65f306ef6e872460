/*
 * Holds a nullable industrialization flag and the transaction and series codes, limited by
 * MaxLength to 3 and 5 characters. A null string passes MaxLength.
 */
using System.ComponentModel.DataAnnotations;
using static System.Net.Mime.MediaTypeNames;

namespace MelveLin.DTO.Models.Oficina
    {
    public class ObterParametroNotaEntradaModel
        {
        public char? UtilizaIndustrializacao { get; set; }

        [MaxLength(3)]
        public string TransacaoNfDesagrega { get; set; }

        [MaxLength(5)]
        public string SerieNfDesagrega { get; set; }


        }
    }
