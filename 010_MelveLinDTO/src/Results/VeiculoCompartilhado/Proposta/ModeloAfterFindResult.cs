/*
 * Holds the model value, base value and subtotal as decimals, plus the list of model editions.
 * That list is not created here, so it stays null unless set.
 */
using MelveLin.DTO.Models.Veiculo;
using System.Collections.Generic;

namespace MelveLin.DTO.Results.VeiculoCompartilhado.Proposta
{
    public class ModeloAfterFindResult
    {
        public decimal ValModelo { get; set; }
        public decimal ValBase { get; set; }
        public decimal SubTotal { get; set; }
        public List<VeiModeloEdicaoModel> Edicoes { get; set; }
    }
}
