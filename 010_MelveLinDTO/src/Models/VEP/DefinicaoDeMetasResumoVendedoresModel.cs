/*
 * Combines the list of sellers with the summary of goals in one response.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP;

public class DefinicaoDeMetasResumoVendedoresModel
{
    public List<VendedorModel> Vendedores { get; set; }
    public ResumoMetasModel ResumoMetas  { get; set; }
}
