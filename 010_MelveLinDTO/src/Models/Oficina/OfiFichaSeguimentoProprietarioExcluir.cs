using MelveLin.Utils.CNPComponentes;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Esse modelo representa a tabela OFICINA_FIC_SEGUIMENTO_PROPRIETARIO
    /// Essa classe não representa uma entidade e sim o modelo utilizado na rota de Delete de Ficha de Seguimento Proprietario.
    /// </summary>

    public class OfiFichaSeguimentoProprietarioExcluir : OfiFichaSeguimentoBaseModel
    {

        /// <summary>
        /// The record to delete is identified by Chassi from the base class plus Cliente. Both are
        /// validated by the same rules as on create.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }
    }
}
