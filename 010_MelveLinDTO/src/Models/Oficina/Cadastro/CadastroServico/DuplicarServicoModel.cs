/*
 * Request to duplicate a service: a target Revenda and model code, plus a full service record and
 * a specification model. Only Revenda is marked required.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.Cadastro.CadastroServico
{
    public class DuplicarServicoModel
    {
        [Required]
        public int Revenda { get; set; }
        public String ModeloServico { get; set; }
        public CadastroOfiServicoModel ServicoModel { get; set; }
        public ScaServicoEspecificacaoCodModel ServicoEspecificacaoModel { get; set; }
    }
}
