/*
 * Flat record of a workshop attendance's default data: keys, vehicle, billing clients for parts
 * and services, seller, price policy, contact channel, department, option flags, address,
 * transactions and the client. Non-nullable ints default to 0 and nullable fields default to null,
 * so an absent value reads as one or the other depending on each field's declared type.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiAtendimentoPadraoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int Usuario { get; set; }
        public int Situacao { get; set; }
        public string Placa { get; set; }
        public string CodFrota { get; set; }
        public string Modelo { get; set; }
        public string DescricaoModelo { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        /// <summary>
        /// Parts and services each carry their own emission and billing client codes. All four are
        /// non-nullable and default to 0.
        /// </summary>
        public int ClienteEmissaoNfPecas { get; set; }
        public int ClienteFaturamentoPecas { get; set; }
        public int ClienteEmissaoNfServicos { get; set; }
        public int ClienteFaturamentoServicos { get; set; }
        /// <summary>
        /// Codes such as Vendedor, PoliticaPreco, FormaContato and Departamento sit beside their
        /// display text. Nothing in this class ties a code to its text.
        /// </summary>
        public int Vendedor { get; set; }
        public string NomeVendedor { get; set; }
        public int PoliticaPreco { get; set; }
        public string DescricaoPoliticaPreco { get; set; }
        public int FormaContato { get; set; }
        public string DescricaoFormaContato { get; set; }
        public string Chassi { get; set; }
        public int Departamento { get; set; }
        public string DescricaoDepartamento { get; set; }
        /// <summary>
        /// Every numeric and date field from here down is nullable, so null separates an absent
        /// value from 0.
        /// </summary>
        public int? NroVirada { get; set; }
        public int? Km { get; set; }
        public int? Seguradora { get; set; }
        public double? ValorFranquia { get; set; }
        public string SgPadrao { get; set; }
        public int? CodigoRelacionamentoProprietario { get; set; }
        public int? DepartamentoFranquiaServico { get; set; }
        public int? DepartamentoFranquiaPeca { get; set; }
        public string Condutor { get; set; }
        public int? ClienteCondutor { get; set; }
        public string TipoAtendimento { get; set; }
        public DateTime? PrevisaoEntrega { get; set; }
        public string Observacao { get; set; }
        public string NomeContato { get; set; }
        public string Regiao { get; set; }
        public string Destino { get; set; }
        public string Procedencia { get; set; }
        public int? Mecanico { get; set; }
        public DateTime? DataVisita { get; set; }
        public string NroCnhCondutor { get; set; }
        public DateTime? DataValidade { get; set; }
        /// <summary>
        /// The options from here down to VeiculoRebocado are strings, with no length or value
        /// constraint in this class.
        /// </summary>
        public string ExecutarTesteRodagem { get; set; }
        public string EntregarVeiculoLavado { get; set; }
        public string LevarPecasSubstituidas { get; set; }
        public string AguardaAtendimento { get; set; }
        public string AgendamentoInspecao { get; set; }
        public string OficinaDedicada { get; set; }
        public string MaquinaParada { get; set; }
        public string ColaboracaoVendas { get; set; }
        public string VeiculoRebocado { get; set; }
        public int? DepartamentoDebitoServicoInterno { get; set; }
        public int? RevendaDebitoServicoInterno { get; set; }
        public int? CondicaoUso { get; set; }
        public int? CodigoMunicipio { get; set; }
        public string Localizacao { get; set; }
        public string TipoLogradouro { get; set; }
        public string Endereco { get; set; }
        /// <summary>
        /// Numero and Cep are int?, so any leading zeros in their digits are not kept.
        /// </summary>
        public int? Numero { get; set; }
        public string Bairro { get; set; }
        public string Complemento { get; set; }
        public string Cidade { get; set; }
        public int? Cep { get; set; }
        public string Uf { get; set; }
        /// <summary>
        /// Three transaction codes, one each for external, internal and warranty service, held as
        /// strings.
        /// </summary>
        public string TransacaoServicoExterno { get; set; }
        public string TransacaoServicoInterno { get; set; }
        public string TransacaoServicoGarantia { get; set; }
        public string Mensagem { get; set; }
        public int? Cliente { get; set; }
        public string NomeCliente { get; set; }
    }
}
