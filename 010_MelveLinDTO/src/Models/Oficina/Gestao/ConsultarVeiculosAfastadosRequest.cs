/*
 * Filter request with a period in months or kilometres, optional date bounds, vehicle attributes
 * and selection switches. Every switch is a nullable bool, so it can be true, false or unset, and
 * the numeric filters stay null when not supplied. Of the three Required fields, only
 * EmpresaRevenda can fail, because the other two are ints.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.Gestao
{
    public class ConsultarVeiculosAfastadosRequest
    {
        [Required(ErrorMessage = "Código da empresa não informado!")]
        public int Empresa { get; set; }
        [Required(ErrorMessage = "Código da revenda não informado!")]
        public int Revenda { get; set; }
        [Required(ErrorMessage = "Empresa/Revenda não informados!")]
        public string EmpresaRevenda { get; set; }
        public int? PeriodoAfastamentoMeses { get; set; }
        public int? PeriodoAfastamentoKM { get; set; }
        public DateTime? DataPrevistaInicial { get; set; }
        public DateTime? DataPrevistaFinal { get; set; }
        public bool? TipoCicloPorTempo { get; set; }
        public bool? TipoCicloPorKm { get; set; }
        public int? AnoVeiculo { get; set; }
        public string ModeloVeiculo { get; set; }
        public string MarcaVeiculo { get; set; }
        public string FamiliaVeiculo { get; set; }
        public bool? SelecionarVeiculosSemCicloVidaDefinido { get; set; }
        public bool? IncluirClientesVeiculosJaSelecionadosOutrasPesquisas { get; set; }
        public bool? SelecionarVeiculosPelaEmpresaRevendaUltimoServico { get; set; }
    }
}
