/*
 * Two flat shapes for vehicle accessories: OfiAcessorioVeiculoModel uses lowercase fields and
 * marks only empresa as [Required], and AcessoriosVeiculosModel pairs an accessory code with its
 * description and a Situacao text.
 */
using MelveLin.Utils.Model;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiAcessorioVeiculoModel
    {        
        [Required]
        public int empresa { get; set; }

        public int revenda { get; set; }

        public int acessorioVeiculo { get; set; }

        public string desAcessorio { get; set; }
        

    }

    public class AcessoriosVeiculosModel
    {

        public int AcessorioVeiculo { get; set; }
        public string DesAcessorio { get; set; }
        public string Situacao { get; set; }
    }
}
