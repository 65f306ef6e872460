/*
 * Models a row keyed by Cliente and Sequencia, with optional Cidade and Uf text. The base class
 * holds only the key. The full model adds the text fields. The update model joins the new values
 * with the key they replace, so an update can also change the key. The structure model carries the
 * same two parts as separate nullable properties.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatTransportadoraCidadeBaseModel
    {
        /// <summary>
        /// Range is inclusive: 0 through 99999999 pass, while 100000000 or any negative value
        /// fails.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("CLIENTE")]
        public int Cliente { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("SEQUENCIA")]
        public int Sequencia { get; set; }
    }
    public class FatTransportadoraCidadeModel : FatTransportadoraCidadeBaseModel
    {

        /// <summary>
        /// MaxLength checks string length only; null passes.
        /// </summary>
        [MaxLength(50)]
        [Column("CIDADE")]
        public string? Cidade { get; set; }

        [MaxLength(2)]
        [Column("UF")]
        public string? Uf { get; set; }
    }

    public class FatTransportadoraCidadeUpdateModel : FatTransportadoraCidadeModel
    {
        public int OriginalCliente { get; set; }
        public int OriginalSequencia { get; set; }

        /// <summary>
        /// Both arguments are dereferenced, so a null one throws NullReferenceException. The
        /// Original fields come only from registroOriginal; every other field comes from
        /// registroBase.
        /// </summary>
        public FatTransportadoraCidadeUpdateModel(FatTransportadoraCidadeModel registroBase, FatTransportadoraCidadeBaseModel registroOriginal)
        {
            OriginalCliente = registroOriginal.Cliente;
            Cliente = registroBase.Cliente;
            OriginalSequencia = registroOriginal.Sequencia;
            Sequencia = registroBase.Sequencia;
            Cidade = registroBase.Cidade;
            Uf = registroBase.Uf;
        }
    }

    public class FatTransportadoraCidadeEstruturaUpdateModel
    {
        /// <summary>
        /// These match the constructor's two parameters. Both are nullable, so they need checking
        /// before being passed in.
        /// </summary>
        public FatTransportadoraCidadeModel? NovosDadosRegistro { get; set; }
        public FatTransportadoraCidadeBaseModel? IdentificadorRegistro { get; set; }
    }
}
