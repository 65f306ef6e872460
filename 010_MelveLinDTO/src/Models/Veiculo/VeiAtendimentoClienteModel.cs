/*
 * Holds small request and result shapes used around Atendimento checks.
 * ValidaAtendimentoPropostaRequest keeps the caller's Empresa, Revenda and Usuario apart from the
 * vehicle's own EmpresaVeiculo, RevendaVeiculo and Veiculo. ValidaAtendimentoPropostaResult
 * returns a single MensagemAlerta string.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiAtendimentoClienteModel
    {
    }

    public class InputVisiveisNovoContatoResult
    {
        /// <summary>
        /// Being a bool with no initializer, it defaults to false when not set.
        /// </summary>
        public bool CkbContatosAbertosChecked { get; set; }
    }

    public class ValidaAtendimentoPropostaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int EmpresaVeiculo { get; set; }
        public int RevendaVeiculo { get; set; }
        public string Veiculo { get; set; }
    }

    public class ValidaAtendimentoPropostaResult
    {
        public string MensagemAlerta { get; set; }
    }

    public class InfoVeiculoPropostaModel
    {
        public string Nome { get; set; }
        public string Situacao { get; set; }
    }

    public class VeiAtendimentoCliPossuiContatoAbertoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        public int Departamento { get; set; }
    }
}
