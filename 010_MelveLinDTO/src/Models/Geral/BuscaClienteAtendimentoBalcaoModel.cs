/*
 * Describes one customer record returned by a search and turns its credit and classification codes
 * into legend colors, icons and descriptions. CorLegenda picks one color code from the credit
 * fields, and DescricaoLegenda and NomeCorLegenda look that code up in LegendasCorClientes.
 * CodigoIcone collects icon codes, which DescricaoIcone resolves through LegendasIconeClientes.
 * The static legend builders return one entry for a given code or the whole table when called with
 * no code, and LegendaConsultaClientesModel uses the second form to expose every legend.
 * BuscaVeiculoClienteModel applies the same scheme to vehicle legends.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Geral
{
    public class BuscaClienteAtendimentoBalcaoModel
    {
        public int Cliente { get; set; }

        public string Nome { get; set; }

        public string TipoVia_Entrega { get; set; }

        public string LogradouroEntrega { get; set; }

        public string ComplementoEntrega { get; set; }

        public string PontoReferenciaEntrega { get; set; }

        public int? CepEntrega { get; set; }

        public int? CepCobranca { get; set; }

        public string TIPOVIA_COBRANCA { get; set; }

        public string LogradouroCobranca { get; set; }

        public string ComplementoCobranca { get; set; }

        public string PontoReferenciaCobranca { get; set; }

        public int? FormaContatoPreferida { get; set; }

        public char? DisponibilidadeCredito { get; set; }

        public char? Conceito { get; set; }

        public string Observacao { get; set; }

        public System.DateTime? DataCadastro { get; set; }

        public int? IndicadorInscEstadual { get; set; }

        public string UfCobranca { get; set; }

        public string MunicipioCobranca { get; set; }

        public string BairroCobranca { get; set; }

        public char? TipoCobranca { get; set; }

        public int? EndCobrancaUtilizado { get; set; }

        public char? OrigemCadastro { get; set; }

        public int? Regiao { get; set; }

        public int? CodigoPais { get; set; }

        public string NomePais { get; set; }

        public int? CodigoPaisCelular { get; set; }

        public int? Ramal { get; set; }

        public string CaixaPostal { get; set; }

        public int? DDDFax { get; set; }

        public long? Fax { get; set; }

        public string Fantasia { get; set; }

        public int? Categoria { get; set; }

        public int? Segmento { get; set; }

        public int? EMPRESA_ORIGEM { get; set; }

        public int? REVENDA_ORIGEM { get; set; }

        public string EmailCasa { get; set; }

        public string EmailTrabalho { get; set; }

        public string LINKEDIN { get; set; }

        public string PINTEREST { get; set; }

        public string TWITTER { get; set; }

        public string FACEBOOK { get; set; }

        public string INSTAGRAM { get; set; }

        public char? EmailAutomatico { get; set; }

        public char? RecebeEmail { get; set; }

        public char? RecebeMalaDireta { get; set; }

        public char? AceitaSerContatado { get; set; }

        public char? AceitaSMS { get; set; }

        public char? AceitaWhatsapp { get; set; }

        public char? AceitaContatoFlychat { get; set; }

        public char? EmiteCumpom { get; set; }

        public char? EmiteNotasFiscais { get; set; }

        public char? TipoCliente { get; set; }

        public char? TipoCliente_JurFisOutros { get; set; }

        public char? Clifor { get; set; }

        public string InscricaoEstadual { get; set; }

        public string InscricaoMunicipal { get; set; }

        public System.DateTime? DataNascimento { get; set; }

        public char? Sexo { get; set; }

        public int? EstadoCivil { get; set; }

        public int? RamoAtividade { get; set; }

        public string IDENTIDADE { get; set; }

        public string OrgaoExpedidor { get; set; }

        public long? CNH { get; set; }

        public long? Cpf { get; set; }

        public string Cgc { get; set; }

        public int? DDDTelefone { get; set; }

        public long? Telefone { get; set; }

        public int? DDDCelular { get; set; }

        public long? Celular { get; set; }

        public string MunicipioEntrega { get; set; }

        public char SituacaoCredito { get; set; }

        public char BloqueioCredito { get; set; }

        public char? ClienteVip { get; set; }

        public int? GrupoCliente { get; set; }

        public char? TipoDependente { get; set; }

        public char? SituacaoIrregular { get; set; }

        public string UfEntrega { get; set; }

        public string BairroEntrega { get; set; }

        public string Placa { get; set; }

        public string Chassi { get; set; }

        public string Solicitacao { get; set; }

        public System.DateTime? UltimaManutencao { get; set; }

        public string UltimoContato { get; set; }

        /// <summary>
        /// Derives the credit color code from the credit fields in three steps, each later step
        /// overriding the earlier ones. Examples: SituacaoCredito '0' with BloqueioCredito '0'
        /// gives 7; SituacaoCredito '1' with BloqueioCredito '0' gives 1; SituacaoCredito '2' with
        /// BloqueioCredito '3' gives 4; SituacaoIrregular 'S' gives 8 whatever the others hold.
        /// Unset char fields are '\0', which gives 0.
        /// </summary>
        public int CorLegenda
        {
            get
            {
                // Starting point: code 7 when SituacaoCredito is '0', otherwise code 0.
                var result = SituacaoCredito == '0' ? 7 : 0;
                // A BloqueioCredito above '1', or a SituacaoCredito of '1', maps the
                // BloqueioCredito digit d to d + 1, so '0' to '7' land on 1 to 8; the parse
                // requires BloqueioCredito to hold a digit character.
                if ((BloqueioCredito > '1') || (SituacaoCredito == '1'))
                    result = int.Parse(BloqueioCredito.ToString()) + 1;

                // A null SituacaoIrregular counts as false through the ?? fallback, and 'S'
                // replaces every earlier result with 8.
                if (SituacaoIrregular?.Equals('S') ?? false)
                    result = 8;

                return result;
            }
        }

        /// <summary>
        /// Passing a single code makes LegendasCorClientes return a one-entry list, so element 0 is
        /// the matching legend; for example, CorLegenda 4 gives "Crédito Suspenso".
        /// </summary>
        public string DescricaoLegenda
        {
            get { return LegendasCorClientes(CorLegenda)[0].Descricao; }
        }

        /// <summary>
        /// Same lookup as DescricaoLegenda, returning the color name instead, such as clRed for
        /// code 4.
        /// </summary>
        public string NomeCorLegenda
        {
            get { return LegendasCorClientes(CorLegenda)[0].NomeCor; }
        }

        /// <summary>
        /// Builds a new list of icon codes on each read, appended in a fixed order: group 5, then
        /// type 0 or 2–4, then VIP 1, then dependent 6. Example: GrupoCliente 3, TipoCliente '2'
        /// and ClienteVip 'S' give [5, 3, 1]. A customer that matches none of the checks gets an
        /// empty list.
        /// </summary>
        public List<int> CodigoIcone
        {
            get
            {
                List<int> result = new List<int>();

                // A null, zero or negative group number adds no icon.
                if (GrupoCliente.GetValueOrDefault() > 0)
                    result.Add(5);

                if (TipoCliente == 'E')
                    result.Add(0);

                // Lifted comparisons are false for a null TipoCliente, so the parse runs only on
                // '1', '2' or '3' and gives codes 2, 3 and 4. Because 'E' falls outside this
                // range, at most one type icon is added.
                if ((TipoCliente >= '1') && (TipoCliente <= '3'))
                    result.Add(int.Parse(TipoCliente.ToString()) + 1);

                if (ClienteVip == 'S')
                    result.Add(1);

                // 'D' and 'C' both map to the same code 6.
                if ((TipoDependente == 'D') || (TipoDependente == 'C'))
                    result.Add(6);

                return result;
            }
        }

        /// <summary>
        /// Joins the descriptions of the CodigoIcone codes with ", " in list order. For example,
        /// [5, 1] gives "Grupo, Cliente VIP", and an empty icon list gives an empty string.
        /// </summary>
        public string DescricaoIcone
        {
            get
            {
                var result = "";
                var Separador = ", ";
                foreach (var cdigoicone in this.CodigoIcone)
                {
                    // The separator goes only between items, because result stays empty until the
                    // first description is added.
                    if (!string.IsNullOrEmpty(result))
                        result += Separador;

                    result += LegendasIconeClientes(cdigoicone)[0].Descricao;
                }
                return result;
            }
        }

        /// <summary>
        /// Builds the nine credit legends, codes 0 to 8. GetValueOrDefault(n) == n is true for
        /// every n when codigo is null, so a call with no argument returns all entries in code
        /// order. When a value is passed, only the entry with the matching code is added, and a
        /// value outside 0–8 returns an empty list.
        /// </summary>
        public static List<DetalhesLegendaModel> LegendasCorClientes(int? codigo = default)
        {
            List<DetalhesLegendaModel> result = new List<DetalhesLegendaModel>();

            if (codigo.GetValueOrDefault(0) == 0)
                result.Add(new DetalhesLegendaModel()
                {
                    Codigo = 0,
                    Descricao = "Crédito Indefinido",
                    NomeCor = "clBlack"
                });
            if (codigo.GetValueOrDefault(1) == 1)
                result.Add(new DetalhesLegendaModel()
                {
                    Codigo = 1,
                    Descricao = "Sem Bloqueio",
                    NomeCor = "clBlue"
                });
            if (codigo.GetValueOrDefault(2) == 2)
                result.Add(new DetalhesLegendaModel()
                {
                    Codigo = 2,
                    Descricao = "Crédito Normal",
                    NomeCor = "clBlue"
                });
            if (codigo.GetValueOrDefault(3) == 3)
                result.Add(new DetalhesLegendaModel()
                {
                    Codigo = 3,
                    Descricao = "Consultar Antes",
                    NomeCor = "clOlive"
                });
            if (codigo.GetValueOrDefault(4) == 4)
                result.Add(new DetalhesLegendaModel()
                {
                    Codigo = 4,
                    Descricao = "Crédito Suspenso",
                    NomeCor = "clRed"
                });
            if (codigo.GetValueOrDefault(5) == 5)
                result.Add(new DetalhesLegendaModel()
                {
                    Codigo = 5,
                    Descricao = "Advogado",
                    NomeCor = "clFuchsia"
                });
            if (codigo.GetValueOrDefault(6) == 6)
                result.Add(new DetalhesLegendaModel()
                {
                    Codigo = 6,
                    Descricao = "Venda Suspensa",
                    NomeCor = "clFuchsia"
                });
            if (codigo.GetValueOrDefault(7) == 7)
                result.Add(new DetalhesLegendaModel()
                {
                    Codigo = 7,
                    Descricao = "Cadastro não Aprovado",
                    NomeCor = "clGray"
                });
            if (codigo.GetValueOrDefault(8) == 8)
                result.Add(new DetalhesLegendaModel()
                {
                    Codigo = 8,
                    Descricao = "Situação Irregular (Sefaz ou RFB)",
                    NomeCor = "clMaroon"
                });

            return result;
        }

        /// <summary>
        /// Same scheme as LegendasCorClientes for the seven icon legends, codes 0 to 6, all in
        /// clBlack. Each code CodigoIcone can produce has an entry here, so DescricaoIcone's
        /// element 0 lookup finds a description.
        /// </summary>
        public static List<DetalhesLegendaModel> LegendasIconeClientes(int? codigo = default)
        {
            List<DetalhesLegendaModel> result = new List<DetalhesLegendaModel>();

            if (codigo.GetValueOrDefault(0) == 0)
                result.Add(new DetalhesLegendaModel()
                {
                    Codigo = 0,
                    Descricao = "Cliente Especial",
                    NomeCor = "clBlack"
                });

            if (codigo.GetValueOrDefault(1) == 1)
                result.Add(new DetalhesLegendaModel()
                {
                    Codigo = 1,
                    Descricao = "Cliente VIP",
                    NomeCor = "clBlack"
                });

            if (codigo.GetValueOrDefault(2) == 2)
                result.Add(new DetalhesLegendaModel()
                {
                    Codigo = 2,
                    Descricao = "Cliente Ouro",
                    NomeCor = "clBlack"
                });

            if (codigo.GetValueOrDefault(3) == 3)
                result.Add(new DetalhesLegendaModel()
                {
                    Codigo = 3,
                    Descricao = "Cliente Prata",
                    NomeCor = "clBlack"
                });

            if (codigo.GetValueOrDefault(4) == 4)
                result.Add(new DetalhesLegendaModel()
                {
                    Codigo = 4,
                    Descricao = "Cliente Bronze",
                    NomeCor = "clBlack"
                });

            if (codigo.GetValueOrDefault(5) == 5)
                result.Add(new DetalhesLegendaModel()
                {
                    Codigo = 5,
                    Descricao = "Grupo",
                    NomeCor = "clBlack"
                });

            if (codigo.GetValueOrDefault(6) == 6)
                result.Add(new DetalhesLegendaModel()
                {
                    Codigo = 6,
                    Descricao = "Dependente",
                    NomeCor = "clBlack"
                });

            return result;
        }
    }

    /// <summary>
    /// Classe de veiculo do cliente.
    /// </summary>
    public class BuscaVeiculoClienteModel
    {
        #region LEGENDAS

        /// <summary>
        /// Vehicle color legends, codes 0 and 1, built with the same rule: a null code returns
        /// every entry and a value returns only its match.
        /// </summary>
        public static List<DetalhesLegendaModel> LegendasCorVeiculos(int? codigo = default)
        {
            List<DetalhesLegendaModel> result = new List<DetalhesLegendaModel>();

            if (codigo.GetValueOrDefault(0) == 0)
                result.Add(new DetalhesLegendaModel()
                {
                    Codigo = 0,
                    Descricao = "Lista Negra",
                    NomeCor = "clRed"
                });

            if (codigo.GetValueOrDefault(1) == 1)
                result.Add(new DetalhesLegendaModel()
                {
                    Codigo = 1,
                    Descricao = "Venda Antecipada de Revisões",
                    NomeCor = "clFuchsia"
                });

            return result;
        }

        /// <summary>
        /// The single vehicle icon legend, code 0; any other non-null code returns an empty list.
        /// </summary>
        public static List<DetalhesLegendaModel> LegendasIconeVeiculos(int? codigo = default)
        {
            List<DetalhesLegendaModel> result = new List<DetalhesLegendaModel>();

            if (codigo.GetValueOrDefault(0) == 0)
                result.Add(new DetalhesLegendaModel()
                {
                    Codigo = 0,
                    Descricao = "Contrato Manutenção",
                    NomeCor = "clBlack"
                });

            return result;
        }

        #endregion LEGENDAS
    }

    /// <summary>
    /// Exposes the four full legend tables. Each getter calls its builder with no code, so every
    /// entry is returned, and the lists are rebuilt on each read.
    /// </summary>
    public class LegendaConsultaClientesModel
    {
        public List<DetalhesLegendaModel> LegendaStatusCreditoCliente
        {
            get { return BuscaClienteAtendimentoBalcaoModel.LegendasCorClientes(); }
        }

        public List<DetalhesLegendaModel> LegendaIconesCliente
        {
            get { return BuscaClienteAtendimentoBalcaoModel.LegendasIconeClientes(); }
        }

        public List<DetalhesLegendaModel> LegendaStatusVeiculosCliente
        {
            get { return BuscaVeiculoClienteModel.LegendasCorVeiculos(); }
        }

        public List<DetalhesLegendaModel> LegendaIconesVeiculosCliente
        {
            get { return BuscaVeiculoClienteModel.LegendasIconeVeiculos(); }
        }
    }
}
