/*
 * Holds the five-part key of an operation condition: Empresa, Revenda, Operacao, Condicao and
 * Contador. FatOperacaoCondicaoModel adds the payload, and the update models use a bare instance
 * to name the row being changed.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatOperacaoCondicaoBaseModel
    {
        [Required(ErrorMessage = "Favor informar a empresa.")]
        public Int32 Empresa { get; set; }

        [Required(ErrorMessage = "Favor informar a revenda.")]
        public Int32 Revenda { get; set; }

        [Required(ErrorMessage = "Favor informar a Operação.")]
        public Int32 Operacao { get; set; }

        [Required(ErrorMessage = "Favor informar a Condição.")]
        public Int32 Condicao { get; set; }

        [Required(ErrorMessage = "Favor informar o Contador.")]
        public Int32 Contador { get; set; }

    }
}
