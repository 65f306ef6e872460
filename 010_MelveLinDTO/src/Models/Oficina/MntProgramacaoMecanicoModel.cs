/*
 * Models the mechanic scheduling screen. MntProgramacaoMecanicoModel is one contact row with its
 * budget, service order and request numbers. MntProgramacaoMecanicoServicesModel lists the
 * services under one contact with their programmed and worked times.
 * MntProgramacaoMecanicoPostModel books chosen services for one mechanic on one date. Each
 * ServicosSelecionados entry carries the request, launch and service order keys that tie it back
 * to a service row.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class MntProgramacaoMecanicoModel
    {
        public DateTime Dta_Contato { get; set; }
        public int Contato { get; set; }
        public string Placa { get; set; }
        public int Nro_Orcamento { get; set; }
        public int Nro_Os { get; set; }
        public int Nro_Solicitacao { get; set; }
        public string Des_Solicitacao { get; set; }
        public string Tipo_Servico { get; set; }
        public string Tipo_Servico_Os { get; set; }
        public int Possui_Servico { get; set; }
        public int Possui_Agendamento { get; set; }
        public string Chassi { get; set; }
    }

    public class MntProgramacaoMecanicoServicesModel
    {
        public int Servico { get; set; }
        public string Modelo_Servico { get; set; }  
        public string MaoDeObra { get; set; }
        public string DetalhamentoEngenharia { get; set; }
        public string Adicional_Servico { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// Quantidade and the three time fields are decimal, so fractional amounts survive.
        /// JaAgendado is also decimal, while Agendado and SituacaoStr hold text forms.
        /// </summary>
        public decimal Quantidade { get; set; }
        public string TipoServico { get; set; }
        public int Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
        public int NroOs { get; set; }
        public int NroLancamentoOs { get; set; }
        public string Situacao { get; set; }
        public decimal TempoProgramado { get; set; }
        public decimal TempoTrabalhado { get; set; }
        public decimal JaAgendado { get; set; }
        public string SituacaoStr { get; set; }
        public string Agendado { get; set; }

    }

    public class MntProgramacaoMecanicoPostModel
    {
        [Required(ErrorMessage = "Informe o campo Empresa")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "Informe o campo Revenda")]
        public int Revenda { get; set; }

        [Required(ErrorMessage = "Informe o campo Mecânico")]
        public int Mecanico { get; set; }

        [Required(ErrorMessage = "Informe o campo Data Agendada")]
        public DateTime DataAgendada { get; set; }

        /// <summary>
        /// It is nullable, so a request that leaves the field out can be told apart from one that
        /// sends an explicit false.
        /// </summary>
        public bool? RealocaTempo { get; set; }

        /// <summary>
        /// Required only rejects null here, so an empty array still passes validation and has to be
        /// handled as a request with nothing to book.
        /// </summary>
        [Required(ErrorMessage = "Informe o serviço")]
        public ServicosSelecionados[] ServicosSelecionados { get; set; }
    }

    public class ServicosSelecionados
    {
        [Required(ErrorMessage = "Informe o código do Lançamento")]
        public int Lancamento { get; set; }
        public int Servico { get; set; }
        public string Modelo { get; set; }
        public string MaoDeObra { get; set; }
        public string Engenharia { get; set; }
        public string Adicional { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// Quantidade is a value type, so an omitted value binds as 0, which Required accepts. The
        /// same holds for the int keys below.
        /// </summary>
        [Required(ErrorMessage = "Informe o tempo do serviço")]
        public decimal Quantidade {  get; set; }
        public string TipoServico {  get; set; }

        [Required(ErrorMessage = "Informe o código do contato")]
        public int Contato {  get; set; }

        [Required(ErrorMessage = "Informe o campo Nro_Solicitação")]
        public int NroSolicitacao {  get; set; }

        [Required(ErrorMessage = "Informe o campo Nro_Lancamento")]
        public int NroLancamento {  get; set; }

        [Required(ErrorMessage = "Informe o campo Nro_OS")]
        public int NroOS {  get; set; }

        [Required(ErrorMessage = "Informe o campo Nro_Lancamento_OS")]
        public int NroLancamentoOS { get; set; }
    }
}
