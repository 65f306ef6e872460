/*
 * Pairs a list of Empresa, Revenda and Contato keys with a list of user ints; neither list is
 * initialized, and nothing ties their lengths together.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class DistribuicaoModel
    {
        public List<DistribuicaoContatosModel> Models { get; set; }
        
        public List<int> Usuarios { get; set; }
    }

    public class DistribuicaoContatosModel
    {
        public int Empresa { get; set; }
        
        public int Revenda { get; set; }
        
        public long Contato { get; set; }
    }
}
