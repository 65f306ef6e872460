/*
 * Describes a printer record and a shorter listing shape that repeats its impressora and
 * descricaoImpressora members.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral.Cadastro
{
    public class ManutencaoImpressoraModels
    {
        /// <summary>
        /// Required cannot fail on these ints; only descricaoImpressora is effectively checked.
        /// </summary>
        [Required]
        public int empresa { set; get; }
        [Required]
        public int revenda { set; get; }
        [Required]
        public int impressora { set; get; }
        [Required]
        public string descricaoImpressora { set; get; }
        public string comando { set; get; }
        public string impressoraEtiqueta { set; get; }
        public string comandoCorte { set; get; }
        /// <summary>
        /// The nullable counts have no Range, so null, zero or negative values all pass.
        /// </summary>
        public int? numeroViasRomaneio { get; set; }
        public string portaComunicacao { set; get; }
        public int? qualidadeImpressora { set; get; }
    }

    public class ListaImpressoras
    {
        [Required]
        public int impressora { set; get; }
        [Required]
        public string descricaoImpressora { set; get; }
    }

}
