/*
 * Models a discard management parameter record for a company and branch. It holds an active flag,
 * receipt titles and texts for client and supplier, and its brand/group rows as a child array. The
 * base model carries only the Id. The update model merges new values with the original Id, and the
 * envelope carries the new values and the identifier side by side for that step.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecParGestDescarteBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("ID")]
        public long Id { get; set; }
    }

    public class PecParGestDescarteModel : PecParGestDescarteBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Required cannot fail on a non-nullable char, which always holds a value; an unset field
        /// holds '\0'.
        /// </summary>
        [Required]
        [Column("ATIVO")]
        public Char Ativo { get; set; }

        [MaxLength(40)]
        [Column("RECIBO_CLI_TITULO")]
        public string ReciboCliTitulo { get; set; }

        [MaxLength(400)]
        [Column("RECIBO_CLI_TEXTO")]
        public string ReciboCliTexto { get; set; }

        [MaxLength(40)]
        [Column("RECIBO_FORNECEDOR_TITULO")]
        public string ReciboFornecedorTitulo { get; set; }

        [MaxLength(400)]
        [Column("RECIBO_FORNECEDOR_TEXTO")]
        public string ReciboFornecedorTexto { get; set; }

        /// <summary>
        /// This array has no column mapping; it carries the child group rows and is null until
        /// assigned.
        /// </summary>
        public PecParGestDescarteGrupoModel[] GruposMarcas { get; set; }
    }

    public class PecParGestDescarteUpdateModel : PecParGestDescarteModel
    {
        public long OriginalId { get; set; }


        /// <summary>
        /// Every field, including GruposMarcas, is taken from the new data. The array is assigned
        /// by reference, so both objects share the same group rows.
        /// </summary>
        public PecParGestDescarteUpdateModel(
                PecParGestDescarteModel registroBase, 
                PecParGestDescarteBaseModel registroOriginal)
        {
            OriginalId = registroOriginal.Id;
            Id = registroBase.Id;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            Ativo = registroBase.Ativo;
            ReciboCliTitulo = registroBase.ReciboCliTitulo;
            ReciboCliTexto = registroBase.ReciboCliTexto;
            ReciboFornecedorTitulo = registroBase.ReciboFornecedorTitulo;
            ReciboFornecedorTexto = registroBase.ReciboFornecedorTexto;
            GruposMarcas = registroBase.GruposMarcas;
        }
    }

    public class PecParGestDescarteEstruturaUpdateModel
    {
        public PecParGestDescarteModel NovosDadosRegistro { get; set; }
        public PecParGestDescarteBaseModel IdentificadorRegistro { get; set; }
    }
}
