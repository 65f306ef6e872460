/*
 * The delete model identifies an observation by its date on top of OfiFichaSeguimentoBaseModel.
 * The full model adds required text of up to 800 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiFichaObservacaoExcluir : OfiFichaSeguimentoBaseModel
    {
        [Required]
        public DateTime DataObservacao { get; set; }
    }
    
    public class OfiFichaObservacao : OfiFichaObservacaoExcluir
    {
        [Required]
        [MaxLength(800)]
        public string DescricaoObservacao { get; set; }
    }
}
