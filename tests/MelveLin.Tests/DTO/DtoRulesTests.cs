/*
 * Checks DTO rules one test per rule: data-annotation validation through the shared Validate
 * helper, column attributes read by reflection, JSON binding and serialization through
 * Newtonsoft.Json, Dapper row mapping from in-memory DataTable readers, computed properties, enum
 * codes and XML enum reading. Each test builds its own model or input and asserts on the result,
 * so the tests share no state and can run in any order. In the theories each InlineData pairs an
 * input with its expected outcome, so a new case is one more attribute line.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Reflection;
using Dapper;
using MelveLin.DTO.Models.Fabrica.Ford;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.DTO.Responses.Ecommerce;
using MelveLin.DTO.Responses.Fabrica.DRARORO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using SchemaColumn = System.ComponentModel.DataAnnotations.Schema.ColumnAttribute;

namespace MelveLin.Tests.DTO
{
    public class DtoRulesTests
    {
        /// <summary>
        /// Collects the failures instead of throwing, so a test can look for one member name or
        /// assert an empty list.
        /// </summary>
        private static List<ValidationResult> Validate(object model)
        {
            var results = new List<ValidationResult>();
            // validateAllProperties must be true: without it the validator checks only [Required],
            // and range or allowed-value attributes would never run.
            Validator.TryValidateObject(model, new ValidationContext(model), results, validateAllProperties: true);
            return results;
        }

        /// <summary>
        /// Lowercase 'a' must fail while 'A' passes, so the allowed-value rule is case-sensitive.
        /// </summary>
        [Theory]
        [InlineData('A', true)]
        [InlineData('F', true)]
        [InlineData('R', true)]
        [InlineData('G', true)]
        [InlineData('X', false)]
        [InlineData('a', false)]
        public void ScaOsTransitoWhi_movimento_accepts_one_of_AFRG(char movimento, bool valido)
        {
            var model = new ScaOsTransitoWhiModel { Sequencia = 1, DataHora = System.DateTime.Now, Movimento = movimento, Status = 0 };
            var erros = Validate(model);
            // MemberNames is copied into a list to use Contains; only errors naming Movimento
            // count, so an error on another field can neither fail nor pass the case.
            Assert.Equal(valido, !erros.Exists(e => new List<string>(e.MemberNames).Contains(nameof(ScaOsTransitoWhiModel.Movimento))));
        }

        /// <summary>
        /// Boundaries of the five-digit range: 0 and 99999 pass, while 100000 (six digits) and -1
        /// fail, so negatives are outside the rule too.
        /// </summary>
        [Theory]
        [InlineData(0, true)]
        [InlineData(99999, true)]
        [InlineData(100000, false)]
        [InlineData(-1, false)]
        public void ForParametro_numero_dn_has_at_most_five_digits(int numeroDn, bool valido)
        {
            var model = new ForParametroModel { NumeroDn = numeroDn };
            var erros = Validate(model);
            Assert.Equal(valido, !erros.Exists(e => new List<string>(e.MemberNames).Contains(nameof(ForParametroModel.NumeroDn))));
        }

        /// <summary>
        /// The last two cases use property names given as strings, and each expected column name
        /// differs from its property name.
        /// </summary>
        [Theory]
        [InlineData(typeof(ForParametroModel), nameof(ForParametroModel.NumeroDn), "NUMERO_DN")]
        [InlineData(typeof(ScaOsTransitoWhiModel), nameof(ScaOsTransitoWhiModel.Movimento), "MOVIMENTO")]
        [InlineData(typeof(MelveLin.DTO.Models.Pecas.PecReciboGestDescarteCompletoModel), "UsuarioNome", "NOME_USUARIO")]
        [InlineData(typeof(MelveLin.DTO.Models.Pecas.PecReciboGestDescarteCompletoModel), "ClienteNome", "NOME_CLIENTE")]
        public void Column_names_map_through_the_data_annotations_attribute(System.Type tipo, string propriedade, string coluna)
        {
            // GetCustomAttribute asks only for the schema ColumnAttribute, so a column named
            // through any other attribute type yields null and fails the Equal below.
            var atributo = tipo.GetProperty(propriedade).GetCustomAttribute<SchemaColumn>();
            Assert.Equal(coluna, atributo?.Name);
        }

        /// <summary>
        /// Each value would be lost in a narrower type: 123456789012, 98765432100 and 3000000000
        /// all exceed int range, the CNPJ and phone texts keep their leading zeros, and text with
        /// spaces or a hyphen must come through whole.
        /// </summary>
        [Theory]
        [InlineData(typeof(MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara.SgClaraItensPecasModel), "{\"NroSg\":123456789012}", "NroSg", "123456789012")]
        [InlineData(typeof(MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara.SgClaraServicosModel), "{\"NroSg\":123456789012}", "NroSg", "123456789012")]
        [InlineData(typeof(MelveLin.DTO.Models.Fabrica.Renault.ServiceOrderPostDtoRequest), "{\"CNPJMatriz\":\"01234567000189\"}", "CNPJMatriz", "01234567000189")]
        [InlineData(typeof(AccountantModel), "{\"phone\":\"11987654321\"}", "Telefone", "11987654321")]
        [InlineData(typeof(MelveLin.DTO.Requests.Faturamento.DadosPessoaFisicaRequest), "{\"cpf_conjuge\":98765432100}", "CpfConjuge", "98765432100")]
        [InlineData(typeof(OfiPecaOSModel), "{\"ContatoNFRemessa\":3000000000,\"ContatoNFRetorno\":3000000001}", "ContatoNFRetorno", "3000000001")]
        [InlineData(typeof(MelveLin.DTO.Models.CRM.DesbloqueioAgendaVendedorModelRS), "{\"NomeVendedor\":\"ANA SILVA\"}", "NomeVendedor", "ANA SILVA")]
        [InlineData(typeof(MelveLin.DTO.Models.Veiculo.RegistroModeloEdicaoModel), "{\"Descricao\":\"GOL 1.0 MPI\"}", "Descricao", "GOL 1.0 MPI")]
        [InlineData(typeof(MelveLin.DTO.Models.Veiculo.RegistroModeloEdicaoModel), "{\"CodFipe\":\"005340-6\"}", "CodFipe", "005340-6")]
        public void Numbers_and_texts_bind_from_json_in_full(System.Type tipo, string json, string propriedade, string esperado)
        {
            // The non-generic overload binds into the runtime type each case names.
            var modelo = JsonConvert.DeserializeObject(json, tipo);
            // Convert.ToString turns numbers and strings alike into text, so one expected string
            // checks both kinds; a value cut or parsed into a narrower type would print
            // differently.
            Assert.Equal(esperado, System.Convert.ToString(tipo.GetProperty(propriedade).GetValue(modelo)));
        }

        [Fact]
        public void Tracking_code_accepts_an_alphanumeric_code()
        {
            // Assert.Empty over all results: no attribute on the model may reject a code that
            // mixes letters and digits.
            Assert.Empty(Validate(new MelveLin.DTO.Models.Pecas.Compartilhado.AuxiliarModel { TrackingCode = "QB123456789BR" }));
        }

        [Fact]
        public void Computed_properties_follow_their_sources()
        {
            var equipamento = new SincronizaEquipamentoSimovaModel { ChassiEquipamento = "9BWZZZ377VT004251" };
            // CodigoEquipamento is derived from ChassiEquipamento, and Ativo reads "1" without
            // being set.
            Assert.Equal("9BWZZZ377VT004251", equipamento.CodigoEquipamento);
            Assert.Equal("1", equipamento.Ativo);

            // Enviado is true only for 'S'; 'N' and the default '\0' of a new model both give
            // false.
            Assert.True(new FabricaDRARORORegistroIVVModel { DRARORO_IVV_ENVIADO = 'S' }.Enviado);
            Assert.False(new FabricaDRARORORegistroIVVModel { DRARORO_IVV_ENVIADO = 'N' }.Enviado);
            Assert.False(new FabricaDRARORORegistroIVVModel().Enviado);

            // ValorTotal multiplies quantity by unit value: 3 × 2.5 = 7.5, and for services 1.5
            // time units × 60 = 90.
            Assert.Equal(7.5m, new MelveLin.DTO.Models.Fabrica.DRARORO.PecaMobileModel { Quantidade = 3, ValorUnitario = 2.5m }.ValorTotal);
            Assert.Equal(90m, new MelveLin.DTO.Models.Fabrica.DRARORO.ServicoMobileModel { UnidadeTempo = 1.5m, ValorUnitario = 60m }.ValorTotal);
        }

        [Fact]
        public void Notification_validates_and_qr_payment_amounts_keep_cents()
        {
            // With these fields filled, the notification must raise no validation error at all.
            Assert.Empty(Validate(new MelveLin.DTO.Models.Geral.GerNotificaMaisModel { Codigo = "1", DtaNotificacao = System.DateTime.Now, Resumo = "r", Conteudo = "c" }));
            var pagamento = JsonConvert.DeserializeObject<MelveLin.DTO.Requests.Faturamento.AtualizaPagamentoModel>("{\"Pagto\":{\"Pagamentos\":[{\"Valor\":130000.07}]}}").Pagto.Pagamentos[0];
            // Valor is cast to decimal, so whatever numeric type it has must hold the eight
            // significant digits of 130000.07 for the cents to survive.
            Assert.Equal(130000.07m, (decimal)pagamento.Valor);
        }

        [Fact]
        public void Preco_estoque_serializes_with_feed_names_and_composite_keys()
        {
            var linha = new BuscaPrecoEstoqueResponse { Empresa = 1, Revenda = 2, ItemEstoque = 345, ItemEstoquePub = "AB", ListPrice = 10.5 };
            // Parsing into a JObject lets the test look keys up by their serialized names.
            var json = JObject.Parse(JsonConvert.SerializeObject(linha));

            // sku is Empresa:Revenda-ItemEstoque-ItemEstoquePub, so 1, 2, 345 and "AB" give
            // "1:2-345-AB".
            Assert.Equal("1:2-345-AB", (string)json["sku"]);
            // priceListId joins Empresa and Revenda with a dot: 1 and 2 give "1.2".
            Assert.Equal("1.2", (string)json["priceListId"]);
            // ListPrice is written under the name priceIncreased.
            Assert.Equal(10.5, (double)json["priceIncreased"]);
            // The source field Empresa stays out of the JSON, and no priceTable key is written.
            Assert.Null(json["Empresa"]);
            Assert.Null(json["priceTable"]);
        }

        [Fact]
        public void Negotiation_and_dealer_rows_keep_fractional_factors_cents_and_full_tax_numbers()
        {
            // One table feeds two mappings; Dapper skips columns that have no matching property,
            // so each model reads only its own fields.
            var tabela = new DataTable();
            tabela.Columns.Add("FatorParcela", typeof(decimal));
            tabela.Columns.Add("ValorFinanciado", typeof(decimal));
            tabela.Columns.Add("CpfCnpjAutorizadoCredline", typeof(decimal));
            // 0.0312345 has seven decimals and 12345678000190 has fourteen digits, beyond int
            // range, so a narrower property type would lose them.
            tabela.Rows.Add(0.0312345m, 50000.5m, 12345678000190m);

            // Parse<T> maps each reader row to a new object; Single() requires exactly one row.
            var negociacao = tabela.CreateDataReader().Parse<MelveLin.DTO.Models.VeiculoCompartilhado.RetornaNegociacao>().Single();
            Assert.Equal((0.0312345, 50000.5m), (negociacao.FatorParcela, negociacao.ValorFinanciado));
            // A fresh reader is needed because the previous Parse consumed the first one.
            Assert.Equal(12345678000190, tabela.CreateDataReader().Parse<MelveLin.DTO.Models.VeiculoCompartilhado.RevendaAtualModel>().Single().CpfCnpjAutorizadoCredline);
        }

        /// <summary>
        /// The numbers are the stored status codes; Liquidado is 5, not 3, so renumbering or
        /// reordering the enum fails these cases.
        /// </summary>
        [Theory]
        [InlineData(SituacaoPagamentoQRBeltaro.Criado, 1)]
        [InlineData(SituacaoPagamentoQRBeltaro.Iniciado, 2)]
        [InlineData(SituacaoPagamentoQRBeltaro.Liquidado, 5)]
        public void Situacao_pagamento_qr_matches_the_stored_status_codes(SituacaoPagamentoQRBeltaro situacao, int codigo)
        {
            Assert.Equal(codigo, (int)situacao);
        }

        [Theory]
        [InlineData(typeof(MelveLin.DTO.Models.Faturamento.TTipoNota), "1", "Item1")]
        [InlineData(typeof(MelveLin.DTO.Models.Faturamento.ModalidadeFrete), "9", "Item9")]
        public void NFe_code_enums_read_their_codes_from_the_xml(System.Type tipo, string codigo, string membro)
        {
            // XmlSerializer built for a type reads, by default, a root element named after that
            // type, so the element name comes from tipo.Name.
            using var leitor = new System.IO.StringReader($"<{tipo.Name}>{codigo}</{tipo.Name}>");
            // The element text is the code, and ToString gives the C# member name the code maps
            // to, e.g. "9" to Item9.
            Assert.Equal(membro, new System.Xml.Serialization.XmlSerializer(tipo).Deserialize(leitor).ToString());
        }

        [Fact]
        public void Oficina_models_keep_cents_and_validate_a_char_flag()
        {
            var tabela = new System.Data.DataTable();
            tabela.Columns.Add("VALOR", typeof(decimal));
            tabela.Rows.Add(10.99m);
            // Static form of Dapper's Parse; the decimal column must keep its cents, 10.99, in
            // Valor.
            Assert.Equal(10.99m, Dapper.SqlMapper.Parse<ConsisteAprovacaoCondPagtoModel>(tabela.CreateDataReader()).Single().Valor);

            // 'T' must be an accepted value of the Enviar flag: the model raises no error.
            Assert.Empty(Validate(new OfiRelatorioVisitaCompletaModel { Enviar = 'T' }));
        }
    }
}
