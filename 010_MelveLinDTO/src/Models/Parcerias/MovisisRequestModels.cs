using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace MelveLin.DTO.Models.Parcerias
{
    public class ApiMovisisModel
    {
        public string UrlApi { get; set; }
        public string Token { get; set; }
    }

    public class ParametrosAPIMovisisModel : ApiMovisisModel
    {
        /// <summary>
        /// Excluded from JSON; it only maps Ativo to the 'S'/'N' flag stored in the database, e.g.
        /// true gives 'S'.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public char AtivoDB
        {
            get
            {
                return Ativo ? 'S' : 'N';
            }
        }

        public bool Ativo { get; set; }
    }

    public class RetornoAPIMovisisModel : ApiMovisisModel
    {
        /// <summary>
        /// Read back from the database and never serialized; Ativo is derived from it.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public char? AtivoDB { get; set; }

        public bool Ativo
        {
            get
            {
                // Anything other than 'S', including null or a lowercase 's', reads as inactive.
                return AtivoDB.HasValue && AtivoDB.Value == 'S';
            }
        }
    }

    public class ParametrosEnviaDadosMovisisModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Contato is a long here but an int in MovisisOrcamentoResponseModel and NovoContatoModel,
        /// so values above int range fit only in this model.
        /// </summary>
        public long Contato { get; set; }
    }

    public class ProcessaStatusMovisisModel
    {
        public int Operacao { get; set; }
        public string CNPJ { get; set; }
        /// <summary>
        /// Starts empty so parameters can be appended straight away and an empty list is sent when
        /// there are none.
        /// </summary>
        public List<ProcessaStatusParametroMovisisModel> Parametros { get; set; } = new List<ProcessaStatusParametroMovisisModel>();
    }

    public class ProcessaStatusParametroMovisisModel
    {
        public string Nome { get; set; }
        public string Valor { get; set; }
    }

    public class RetornoProcessaStatusMovisisModel
    {
        public bool Sucesso { get; set; }
        public string MensagemErro { get; set; }
    }
    public class MovisisOrcamentoResponseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int Orcamento { get; set; }
        public DateTime DataOrcamento { get; set; }
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public DateTime? DataValidade { get; set; }
        public string Observacao { get; set; }
        /// <summary>
        /// Parts use decimal while the services model uses double, so sums mixing the two need a
        /// conversion.
        /// </summary>
        public decimal Total { get; set; }
        public decimal TotalPecas { get; set; }
        public decimal TotalServicos { get; set; }
        /// <summary>
        /// Both lists default to empty, so a quote with no parts or services still serializes []
        /// rather than null.
        /// </summary>
        public List<MovisisOrcamentoPecasModel> Pecas { get; set; } = new List<MovisisOrcamentoPecasModel>();
        public List<MovisisOrcamentoServicosModel> Servicos { get; set; } = new List<MovisisOrcamentoServicosModel>();
    }

    public class MovisisOrcamentoPecasModel
    {
        public int? ItemEstoque { get; set; }
        public string Descricao { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
        public decimal? Quantidade { get; set; }
        public decimal? QtdAlocada { get; set; }
        public decimal? ValUnitario { get; set; }
        public decimal? ValDesconto { get; set; }
        public decimal? PerDesconto { get; set; }
        public decimal? ValAjustado { get; set; }
        public string TipoDesconto { get; set; }
        public DateTime? DtaSolicitacao { get; set; }
        public string ItemEstoquePubPaf { get; set; }
    }
    public class MovisisOrcamentoServicosModel
    {
        public int Servico { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
        public string Descricao { get; set; }
        public double Quantidade { get; set; }
        public double? ValUnitario { get; set; }
        public double? ValDesconto { get; set; }
        public double? PerDesconto { get; set; }
        public double? ValAjustado { get; set; }
        /// <summary>
        /// A single-character code here, while the parts model carries TipoDesconto as a string.
        /// </summary>
        public char? TipoDesconto { get; set; }
        public string MaoDeObra { get; set; }
        public string ModeloServico { get; set; }
        public double Total { get; set; }
    }
    public class NovoContatoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int? Cliente { get; set; }
        public string NomeCliente { get; set; }
        public string DescricaoContato { get; set; }
        public string DescricaoCliente { get; set; }
    }

    public class ParametrosNovoLeadContatoModel
    {
        /// <summary>
        /// ID da empresa em relação ao núcleo do Beltaro Dealers.
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// ID da revenda em relação ao núcleo do Beltaro Dealers.
        /// </summary>
        public int Revenda { get; set; }

        /// <summary>
        /// CNPJ da revenda.
        /// </summary>
        public string CNPJRevenda { get; set; }

        /// <summary>
        /// Nome do cliente.
        /// </summary>
        public string NomeCliente { get; set; }

        /// <summary>
        /// CPF do cliente.
        /// </summary>
        public string CPF { get; set; }

        /// <summary>
        /// CNPJ do cliente.
        /// </summary>
        public string CNPJ { get; set; }

        /// <summary>
        /// Inscrição estadual do cliente.
        /// </summary>
        public string InscricaoEstadual { get; set; }

        /// <summary>
        /// Data de nascimento do cliente.
        /// </summary>
        public DateTime? DataNascimento { get; set; }

        /// <summary>
        /// DDD do telefone do cliente.
        /// </summary>
        public int? DddTelefone { get; set; }

        /// <summary>
        /// Número do telefone do cliente.
        /// </summary>
        public int? Telefone { get; set; }

        /// <summary>
        /// DDD do celular do cliente.
        /// </summary>
        public int? DddCelular { get; set; }

        /// <summary>
        /// Número do celular do cliente.
        /// </summary>
        public int? Celular { get; set; }

        /// <summary>
        /// E-mail do cliente.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Deve ser informado os nomes
        /// das marcas de concorrência
        /// que estão ligadas ao lead.
        /// Exemplo: JEEP, SELROZO, HB20...
        /// </summary>
        public string ModelosConcorrencia { get; set; }

        /// <summary>
        /// O usado será entregue como
        /// pagamento?
        /// </summary>
        public bool UsadoComoPagamento { get; set; }

        /// <summary>
        /// Referente ao "Modelo do usado".
        /// Descrição do modelo do veículo
        /// usada a entrega como pagamento.
        /// Exemplo: HB20s COMFORT PLUS 1.0 Flex 12V 5p.
        /// </summary>
        public string DescricaoModeloUsado { get; set; }

        /// <summary>
        /// Valor do veículo usado que será
        /// dado como parte pagamento.
        /// </summary>
        public float? ValorUsado { get; set; }

        /// <summary>
        /// Pretende financiar veículo novo?
        /// </summary>
        public bool PretendeFinanciar { get; set; }

        /// <summary>
        /// Data e hora de agendamento
        /// do test drive.
        /// </summary>
        public DateTime? DataHoraTestDrive { get; set; }

        /// <summary>
        /// SELROZO, JEEP, TECNICO...
        /// Esse campo é movisis.
        /// </summary>
        public string FormaContato { get; set; }

        /// <summary>
        /// Telefone adicional informado.
        /// </summary>
        public string TelefoneAdicional { get; set; }

        /// <summary>
        /// O campo define se a integração 
        /// utilizará o cliente de prospecção.
        /// </summary>
        [DefaultValue(false)]
        public bool UtilizarClienteProspeccao { get; set; }

        /// <summary>
        /// ID do usuário do Beltaro Dealers
        /// que será o responsável pelo lead.
        /// </summary>
        public int CodigoUsuario { get; set; }


        /// <summary>
        /// The address fields below have no documentation; Cep is an int, so a leading zero in a
        /// postal code is not kept.
        /// </summary>
        public string TipoVia { get; set; }
        public string Endereco { get; set; }
        public string Complemento { get; set; }
        public int? Cep { get; set; }
        public string Estado { get; set; }
        public string Cidade { get; set; }
        public string Bairro { get; set; }
    }

}
