/*
 * Models for workshop part movements on service orders. One class has no members; the other lists
 * the requisition date, order, service type, quantity, unit value and mechanic.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// With no members, this serializes to an empty object.
    /// </summary>
    public class OfiPecaOrdemServicoModel
    {
    }

    public class OfiPecaOrdemServicoMovimentacaoModel
    {
        public DateTime? DataRequisicao { get; set; }
        public int NumeroOrdemServico { get; set; }
        /// <summary>
        /// MaxLength only rejects values longer than 6 characters; null passes.
        /// </summary>
        [MaxLength(6)]
        public string TipoServicoOS { get; set; }
        public double Quantidade { get; set; }
        public double ValorUnitario { get; set; }
        [MaxLength(40)]
        public string NomeMecanico { get; set; }
    }
}
