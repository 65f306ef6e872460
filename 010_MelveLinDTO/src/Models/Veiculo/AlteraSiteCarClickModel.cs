/*
 * Pairs a list of vehicle codes with one ExibeSiteCarClick value and one Empresa, so a single
 * request covers many vehicles.
 */
using System.Collections.Generic;
using System.Security.Cryptography;

namespace MelveLin.DTO.Models.Veiculo
{
    public  class AlteraSiteCarClickModel
    {
            public List<string> Veiculos { get; set; }
            public string ExibeSiteCarClick { get; set; }
            public int Empresa { get; set; }
    }
}
