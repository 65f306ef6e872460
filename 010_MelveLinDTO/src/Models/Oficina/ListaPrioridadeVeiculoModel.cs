/*
 * Wraps a nullable list of PrioridadeVeiculoModel entries, which may be null or empty.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class ListaPrioridadeVeiculoModel
    {
        public List<PrioridadeVeiculoModel>? ListaPrioridadeVeiculo { get; set; }
    }
}
