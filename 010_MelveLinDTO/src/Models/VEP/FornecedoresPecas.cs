/*
 * Monthly parts series split by supplier source, third parties, factory and network, each list
 * created empty on construction.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    public class FornecedoresPecas
    {
        public List<VendaMensalModel> Terceiros { get; set; } = new List<VendaMensalModel>();
        public List<VendaMensalModel> Fabrica { get; set; } = new List<VendaMensalModel>();
        public List<VendaMensalModel> RedeMelvelin { get; set; } = new List<VendaMensalModel>();
        
    }
}
