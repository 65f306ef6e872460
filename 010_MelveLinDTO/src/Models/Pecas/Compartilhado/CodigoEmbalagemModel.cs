/*
 * Adds a package id, a quantity and a weight to the attendance identification. Each Range accepts
 * zero, so unset values pass.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class CodigoEmbalagemModel : DadosIdentificacaoAtendimentoModel
    {
        [Range(0, 99999)]
        public int IdEmbalagem { get; set; }

        [Range(0, 99999)]
        public int Quantidade { get; set; }
        
        [Range(0, 999999999)]
        public decimal PesoEmbalagem { get; set; }
    }
}
