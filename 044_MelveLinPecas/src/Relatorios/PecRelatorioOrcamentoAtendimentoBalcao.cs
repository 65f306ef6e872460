/*
 * Builds a counter-sales quotation in two forms: a PDF byte array made of iTextSharp tables, and a
 * flat response model holding client, store, payment and item data. The PDF path loads store,
 * client, attendant and item data, orders the items, and may split them into two blocks by
 * retained ICMS. Each block is rendered through ImprimeOrcamento, which adds tables from top to
 * bottom. Every table builder adds its computed height to the shared AlturaDoTexto, so later
 * sections can add filler rows and start on a fresh page instead of splitting. Block totals live
 * in instance fields that are reset for each block, so one instance must not produce two reports
 * at the same time.
 */
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.IO;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech;
using MelveLin.Utils.CNPComponentes;
using Microsoft.CSharp.RuntimeBinder;
using MelveLin.Utils;
using Dapper;
using MelveLin.Geral.Compartilhado;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Seguranca;
using System.Linq;
using MelveLin.Utils.Extensions;
using MelveLin.DTO.Models.Atendimentos;

namespace MelveLin.Pecas.Relatorios
{
  /// <summary>
  /// Instance fields carry per-run state between the private builders: the block totals, the
  /// running height estimate and the brand code. Use one instance per report, or run reports one
  /// after another.
  /// </summary>
  public class PecRelatorioOrcamentoAtendimentoBalcao
  {
    /// <summary>
    /// Running sum for the current block of each item's ValTotal plus retained ICMS, FCP ST and
    /// IPI, with nulls counted as 0. It is zeroed in ImprimeOrcamento and filled in ImprimeItens.
    /// It is printed in the sub-total row and becomes the Total Líquido in the totalization.
    /// </summary>
    private decimal TotalGeral;
    /// <summary>
    /// Sum of ValIcmsComoDesconto for the current block. When it reaches 0.01 or more, the
    /// totalization switches its label to mention ICMS as discount.
    /// </summary>
    private decimal TotalIcmsComoDesconto;
    /// <summary>
    /// Sum of the raw ValDesconto of each item in the block, printed in the sub-total row. It still
    /// includes the ICMS-as-discount part, which the detail rows subtract before printing their own
    /// discount.
    /// </summary>
    private decimal TotalVlrDesconto;
    /// <summary>
    /// Sum of item ValIpi for the block, with null counted as 0, shown under the IPI column of the
    /// sub-total row.
    /// </summary>
    private decimal TotalIpi;
    /// <summary>
    /// Sum of item ValorIcmsRetido for the block. The sub-total row shows it only when the
    /// tax-printing option is set.
    /// </summary>
    private decimal TotalIcmsRetido;
    /// <summary>
    /// Total of all quotation items, across every block. The payment conditions cover the whole
    /// quotation, so their adjustment compares against this value.
    /// </summary>
    private decimal TotalGeralOrcamento;
    /// <summary>
    /// Estimated height in points of everything added so far, across all pages. Each builder adds
    /// its table's CalculateHeights result before returning the table.
    /// CalculaEspacoParaNaoQuebrarPagina reduces this value by whole pages to find the position on
    /// the current page.
    /// </summary>
    private float AlturaDoTexto;
    /// <summary>
    /// Writable page height, Top minus Bottom, which already excludes the margins. It is set once
    /// the document exists and stays fixed for the run.
    /// </summary>
    private float AlturaDaPagina;
    /// <summary>
    /// Brand code of the dealer, read at the start of GeraRelatorioAtendimentos. The anonymizing
    /// helper below compares it to decide whether client data is masked. GetDadosAtendimento never
    /// sets it.
    /// </summary>
    private string Marca;


    /// <summary>
    /// Returns texto masked by CNPUtils.Anonimizar for the given field tipo only when Marca matches
    /// the one brand code tested. For every other Marca the text comes back unchanged. Callers pass
    /// CPF, CNPJ, CEP, ENDERECO, COMPLTO or TELEFONE as tipo.
    /// </summary>
    private string AnonimizarClienteRenault(string texto, string tipo)
    {
      if (Marca == "RENA")
      {
        return CNPUtils.Anonimizar(texto, tipo);
      }

      return texto;
    }

    /// <summary>
    /// Produces the quotation PDF. It loads store, attendant, client and address data, refreshes
    /// item data, then writes an A4 document into memory and returns its bytes. dataProcessamento
    /// goes to the page events and to the approval date. Failures inside the document block surface
    /// as BeltaroException, while failures in the lookups before it propagate unchanged.
    /// </summary>
    public byte[] GeraRelatorioAtendimentos(ImpressaoOrcamentoModel identificadorOrcamento, DateTime? dataProcessamento = null)
    {
      // Marca has to be set before any table is built, because the client block reads it through
      // the anonymizing helper.
      Marca = GerMarcaModulo.ObterMarca(identificadorOrcamento.InfoContato.Empresa, identificadorOrcamento.InfoContato.Revenda);

      var modulo = new GerRevendaModulo();
      // dadosRevenda supplies names, address and the PafEcf and DAV flags. Those flags switch
      // margins, headings, item-code formatting and extra identification rows throughout the
      // report.
      var dadosRevenda = modulo.DadosIdentificacaoRevendaParaOrcamento(identificadorOrcamento.InfoContato);

      // BUSCA NOME DO ATENDENTE QUE FINALIZOU O ORCAMENTO
      string nomeAtendente = MelveLin.Geral.Modulos.Cadastro.Usuarios.UsuariosModulo.BuscaNomeDoUsuario(identificadorOrcamento.InfoContato.Usuario);
      var dadosCliente = AtendimentoBalcaoModulo.BuscaDadosCliente(identificadorOrcamento.InfoContato.Empresa, identificadorOrcamento.InfoContato.Revenda, identificadorOrcamento.InfoContato.Contato);
      var dadosEnderecoCliente = AtendimentoBalcaoModulo.BuscaDadosEnderecoCliente(dadosCliente.Cliente);


      var ModPecOrcamento = new PecOrcamentoModulo();
      // Runs before GetPecasSelecionadas below, so the items read afterwards reflect whatever this
      // call updates.
      ModPecOrcamento.AtualizaDadosDosItensDoAtendimento(identificadorOrcamento.InfoContato);


      using (var memoryStreamPDF = new MemoryStream())
      {
        // Reset for every document, because the field persists on the instance and the
        // page-position math assumes counting starts at the top of page one.
        AlturaDoTexto = 0f;

        // These values go to the Document constructor as its top and bottom margins; left and
        // right are 15. Top is 135 in PAF-ECF or DAV mode, otherwise 85. For bottom, && binds
        // tighter than ||, so it is 78 for PAF-ECF with Uf "PI" or whenever DAV is on, and 42
        // otherwise. PAF-ECF in another state with DAV off therefore gets 42.
        float margemDireita = dadosRevenda.AplicacaoUsaPafEcf || dadosRevenda.AplicacaoUsaDAV ? 135 : 85;
        float margemesquerda = dadosRevenda.AplicacaoUsaPafEcf && dadosRevenda.Uf == "PI" || dadosRevenda.AplicacaoUsaDAV ? 78 : 42;

        using (var pdfDoc = new Document(PageSize.A4, 15, 15, margemDireita, margemesquerda))
        {
          try
          {
            // Because Top and Bottom exclude the margins, this is the usable height. It is the
            // divisor in all page-position calculations.
            AlturaDaPagina = pdfDoc.Top - pdfDoc.Bottom;
            // Trabalha os textos padrão do cabeçalho e rodapé
            var events = new PecRelatorioOrcamentoAtendimentoBalcaoTextEvents(dadosRevenda.NomeEmpresa, dadosRevenda.NomeRevenda, dadosRevenda.Uf, nomeAtendente, dadosRevenda.AplicacaoUsaPafEcf, dadosRevenda.AplicacaoUsaDAV, identificadorOrcamento, dataProcessamento);
            PdfWriter writer = PdfWriter.GetInstance(pdfDoc, memoryStreamPDF);
            // The event handler is attached before Open, so iText raises page events from the
            // first page on.
            writer.PageEvent = events;
            pdfDoc.Open();

            List<PecPecaBalcaoModel> listaItens = AtendimentoBalcaoModulo.GetPecasSelecionadas(identificadorOrcamento.InfoContato.Empresa, identificadorOrcamento.InfoContato.Revenda, identificadorOrcamento.InfoContato.Contato, false);

            // PAF ordering sorts in place by the public stock code using culture-aware string
            // comparison. List.Sort is not stable, so items with equal codes may swap. Any other
            // setting uses OrderBy on Ordem, which keeps the original order among ties and builds
            // a new list.
            if (identificadorOrcamento.ConfiguraImpressaoOrcamento.RadOrdemImpressaoItens == ConfiguraImpressaoOrcamentoModel.RadioOrdemImpressaoItens.Paf)
            {
              listaItens.Sort((x, y) => string.Compare(x.ItemEstoquePub, y.ItemEstoquePub));
            }
            else
            {
              listaItens = listaItens.OrderBy(x => x.Ordem).ToList();
            }

            // Computed over all items before any split, so in split mode both blocks reconcile
            // their payment conditions against the whole quotation. Each item adds ValTotal plus
            // retained ICMS, FCP ST and IPI, with nulls as 0. For example, 100.00 + 12.00 + 1.00 +
            // 5.00 adds 118.00.
            TotalGeralOrcamento = listaItens.Sum(x => x.ValTotal + x.ValorIcmsRetido.GetValueOrDefault(0) + x.ValFcpSt.GetValueOrDefault(0) + x.ValIpi.GetValueOrDefault(0));

            bool imprimePecasSemIcmsRetido = false;

            // Splitting needs the option to be on and both groups to exist: at least one item with
            // retained ICMS under 0.01 and at least one at 0.01 or more. If every item falls on
            // one side, the single-block path below runs even with the option set.
            if (identificadorOrcamento.ConfiguraImpressaoOrcamento.CkbImprimeSubstSeparada)
            {
              if (listaItens.FindAll(x => (x.ValorIcmsRetido.GetValueOrDefault(0)) < (decimal)0.01).Count > 0)
              {
                if (listaItens.FindAll(x => x.ValorIcmsRetido.GetValueOrDefault(0) >= (decimal)0.01).Count > 0)
                {
                  imprimePecasSemIcmsRetido = true;
                }
              }
            }

            // Each block is a complete quotation with headers, items, totals, payment terms and
            // approval. Items with retained ICMS under 0.01 go first. Both filters use the same
            // threshold, so every item lands in exactly one block. For example, values 0.00, 0.005
            // and 2.50 put the first two in block one and the last in block two.
            if (imprimePecasSemIcmsRetido)
            {
              ImprimeOrcamento(pdfDoc, dadosRevenda, identificadorOrcamento, dadosCliente, dadosEnderecoCliente, ModPecOrcamento, listaItens.FindAll(x => (x.ValorIcmsRetido.GetValueOrDefault(0)) < (decimal)0.01), dataProcessamento);
              // The filler is added to AlturaDoTexto, so the second block's page-position math
              // sees the first page as full.
              InsereQuebraDePagina(pdfDoc);
              ImprimeOrcamento(pdfDoc, dadosRevenda, identificadorOrcamento, dadosCliente, dadosEnderecoCliente, ModPecOrcamento, listaItens.FindAll(x => x.ValorIcmsRetido.GetValueOrDefault(0) >= (decimal)0.01), dataProcessamento);
            }
            else
            {
              ImprimeOrcamento(pdfDoc, dadosRevenda, identificadorOrcamento, dadosCliente, dadosEnderecoCliente, ModPecOrcamento, listaItens, dataProcessamento);
            }

            // Close writes the rest of the PDF into the stream. MemoryStream.ToArray still returns
            // the bytes after the stream has been closed.
            pdfDoc.Close();
            return memoryStreamPDF.ToArray();
          }

          catch (Exception ex)
          {
            // A BeltaroException is rethrown as it is. Any other exception is wrapped in one with
            // the message "Falha ao gerar relatório".
            if (ex.GetType() == typeof(MelveLin.ExceptionManager.BeltaroException))
              throw (BeltaroException)ex;
            else
              throw new MelveLin.ExceptionManager.BeltaroException(ex, "Falha ao gerar relatório", ex.Message, new System.Diagnostics.StackTrace(true), null, "", null);
          }
        }
      }
    }

    /// <summary>
    /// Builds the same quotation as a data model instead of a PDF. It repeats the PDF path's
    /// lookups, item refresh and ordering, then copies client, store, payment and item fields
    /// across. Unlike the PDF path, it does not set Marca or mask client data, does not reconcile
    /// payment values with the item total, and does not split by retained ICMS.
    /// </summary>
    public BematechOrcamentoModel GetDadosAtendimento(ImpressaoOrcamentoModel identificadorOrcamento, DateTime? dataProcessamento = null)
    {
      var modulo = new GerRevendaModulo();
      var dadosRevenda = modulo.DadosIdentificacaoRevendaParaOrcamento(identificadorOrcamento.InfoContato);

      string nomeAtendente = MelveLin.Geral.Modulos.Cadastro.Usuarios.UsuariosModulo.BuscaNomeDoUsuario(identificadorOrcamento.InfoContato.Usuario);
      var dadosCliente = AtendimentoBalcaoModulo.BuscaDadosCliente(identificadorOrcamento.InfoContato.Empresa, identificadorOrcamento.InfoContato.Revenda, identificadorOrcamento.InfoContato.Contato);
      var dadosEnderecoCliente = AtendimentoBalcaoModulo.BuscaDadosEnderecoCliente(dadosCliente.Cliente);

      var ModPecOrcamento = new PecOrcamentoModulo();
      ModPecOrcamento.AtualizaDadosDosItensDoAtendimento(identificadorOrcamento.InfoContato);

      var events = new PecRelatorioOrcamentoAtendimentoBalcaoTextEvents(dadosRevenda.NomeEmpresa, dadosRevenda.NomeRevenda, dadosRevenda.Uf, nomeAtendente, dadosRevenda.AplicacaoUsaPafEcf, dadosRevenda.AplicacaoUsaDAV, identificadorOrcamento, dataProcessamento);

      var pecasSelecionadas = AtendimentoBalcaoModulo.GetPecasSelecionadas(identificadorOrcamento.InfoContato.Empresa, identificadorOrcamento.InfoContato.Revenda, identificadorOrcamento.InfoContato.Contato, false);
      // Same ordering rule as the PDF path: an in-place, non-stable sort by public code for PAF,
      // otherwise a new list ordered by Ordem.
      if (identificadorOrcamento.ConfiguraImpressaoOrcamento.RadOrdemImpressaoItens == ConfiguraImpressaoOrcamentoModel.RadioOrdemImpressaoItens.Paf)
      {
        pecasSelecionadas.Sort((x, y) => string.Compare(x.ItemEstoquePub, y.ItemEstoquePub));
      }
      else
      {
        pecasSelecionadas = pecasSelecionadas.OrderBy(x => x.Ordem).ToList();
      }

      // Payment conditions are read once and copied as stored, without the one-cent reconciliation
      // the PDF applies to the last condition.
      var condicoes = new PecConsultaAtendimentoBalcaoModulo().GetCondicoesDePagamentoAtendimentoBalcao(identificadorOrcamento.InfoContato.Empresa, identificadorOrcamento.InfoContato.Revenda, identificadorOrcamento.InfoContato.Contato);

      var dadosResponse = new BematechOrcamentoModel();

      // Nullable numeric client fields map to 0 and a null Cgc maps to an empty string. Fax, fax
      // area code, state registration and home e-mail are always 0 or empty here.
      dadosResponse.Cliente = new BematechOrcamentoClienteModel
      {
        Bairro = dadosEnderecoCliente.Bairro,
        Celular = dadosEnderecoCliente.Celular != null ? dadosEnderecoCliente.Celular.Value : 0,
        Cep = dadosEnderecoCliente.Cep,
        Cidade = dadosEnderecoCliente.Cidade,
        Cliente = dadosCliente.Cliente,
        Cnpj = dadosCliente.Cgc != null ? dadosCliente.Cgc : string.Empty,
        Complemento = dadosEnderecoCliente.Complemento,
        Cpf = dadosCliente.Cpf != null ? dadosCliente.Cpf.Value : 0,
        DddCelular = dadosEnderecoCliente.DddCelular != null ? dadosEnderecoCliente.DddCelular.Value : 0,
        DddFax = 0,
        DddTelefone = dadosEnderecoCliente.DddTelefone != null ? dadosEnderecoCliente.DddTelefone.Value : 0,
        Endereco = dadosEnderecoCliente.Logradouro,
        Fax = 0,
        Nome = dadosCliente.NomeCliente,
        RgIe = string.Empty,
        Telefone = dadosEnderecoCliente.Telefone != null ? dadosEnderecoCliente.Telefone.Value : 0,
        Uf = dadosCliente.Uf,
        EmailCasa = string.Empty,
        FisJur = dadosCliente.FisicaJuridica.ToString()
      };

      // The header draws on two sources. Bairro, Cep and Complemento come from the client's
      // address, while Cidade, Endereco, Uf, phone, e-mail and registration numbers come from the
      // store. DataEmissao and DtaOrcamento both take DataOrcamento, TipoServicoOs is fixed at 'G'
      // and Situacao at 0.
      dadosResponse.Header = new BematechOrcamentoHeaderModel
      {
        Atendente = nomeAtendente,
        Bairro = dadosEnderecoCliente.Bairro,
        Cep = dadosEnderecoCliente.Cep,
        Cidade = dadosRevenda.Cidade,
        Cnpj = dadosRevenda.Cnpj,
        Complemento = dadosEnderecoCliente.Complemento,
        Concessionaria = dadosRevenda.NomeRevenda,
        Contato = identificadorOrcamento.InfoContato.Contato,
        DataEmissao = identificadorOrcamento.DataOrcamento,
        DddFax = 0,
        DddTelefone = dadosRevenda.DddTelefone != null ? dadosRevenda.DddTelefone.Value : 0,
        Departamento = identificadorOrcamento.InfoContato.CodigoOrigem,
        DescricaoTipoRelatorio = string.Empty,
        DtaOrcamento = identificadorOrcamento.DataOrcamento,
        DataValidade = identificadorOrcamento.DataValidade,
        Email = dadosRevenda.Email,
        EmailTrabalho = dadosRevenda.Email,
        Endereco = dadosRevenda.Endereco,
        Fax = 0,
        InscricaoEstadual = dadosRevenda.InscricaoEstadual,
        InscricaoMunicipal = string.Empty,
        LogoMarca = dadosRevenda.LogoMarca,
        NomeDepartamento = identificadorOrcamento.InfoContato.IdentificadorOrigem,
        NroOrcamento = identificadorOrcamento.NumeroOrcamento,
        RazaoSocial = string.Empty,
        Situacao = 0,
        Telefone = dadosRevenda.Telefone != null ? dadosRevenda.Telefone.Value : 0,
        TipoServicoOs = 'G',
        Uf = dadosRevenda.Uf,
        Usuario = identificadorOrcamento.InfoContato.Usuario,
        TipoRelatorio = Utils.Enums.TipoRelatorioEnum.Orcamento
      };

      dadosResponse.Pagamentos = new List<BematechOrcamentoPagamentoModel>();
      // A null Ordem becomes 0, so such conditions sort as if first if the consumer orders by this
      // field.
      condicoes.ForEach(item =>
      {
        dadosResponse.Pagamentos.Add(new BematechOrcamentoPagamentoModel
        {
          Condicao = item.DescricaoPagamento,
          Ordem = item.Ordem != null ? (int)item.Ordem : 0,
          Valor = item.Valor
        });
      });

      dadosResponse.Pecas = new List<BematechOrcamentoPecaModel>();
      // Each item's decimal quantity and amounts become doubles. CodPeca holds the public code and
      // Item the internal stock number.
      pecasSelecionadas.ForEach(item =>
      {
        var p = new BematechOrcamentoPecaModel
        {
          CodPeca = item.ItemEstoquePub.ToString(),
          DesPeca = item.DesItemEstoque,
          Quantidade = (double)item.Quantidade,
          ValTotal = (double)item.ValTotal,
          ValUnitario = (double)item.ValUnitario,
          UnidadeMedida = item.UnidadeMedida,
          Item = item.ItemEstoque,
          ValDesconto = (double)item.ValDesconto
        };

        dadosResponse.Pecas.Add(p);
      });

      dadosResponse.SolicitacoesPecasServicos = new List<BematechOrcamentoSolicitacaoPecasServicosModel>();

      // InfAdicional is written to without being created here, so the model must already hold an
      // instance. The quotation's Observacao becomes its footer text.
      dadosResponse.InfAdicional.TextoRodapeOs = identificadorOrcamento.Observacao;
      // Vendedor takes the user code from InfoContato, not the salesperson record that the PDF
      // looks up with GetVendedorSelecionado.
      dadosResponse.Veiculo = new BematechOrcamentoVeiculoModel
      {
        Vendedor = identificadorOrcamento.InfoContato.Usuario
      };

      dadosResponse.Solicitacoes = new List<BematechOrcamentoSolicitacaoModel>();
      return dadosResponse;
    }

    /// <summary>
    /// Adds one empty cell whose fixed height equals the page height minus the running text height on the current page,
    /// which pushes the next content to the top of a new page. The filler's height is then added to
    /// the counter like any other table.
    /// </summary>
    private void InsereQuebraDePagina(Document pdfDoc)
    {
      var pdfTable = new PdfPTable(1);

      pdfTable.HorizontalAlignment = Element.ALIGN_LEFT;
      // Width is locked to the full text width. With a single column, the relative width given
      // next has no effect on size.
      pdfTable.TotalWidth = pdfDoc.Right - pdfDoc.Left;
      pdfTable.LockedWidth = true;
      pdfTable.SetWidths(new float[] { 640f });

      var fonte = new Font { Size = 9 };

      // calcula espaço para completar a altura da página
      float espacoNecessario = CalculaEspacoParaNaoQuebrarPagina(AlturaDoTexto, AlturaDaPagina, AlturaDaPagina, 0f);


      // The single-space paragraph only gives the cell content. FixedHeight sets the size, and no
      // border keeps the filler invisible.
      pdfTable.AddCell(new PdfPCell(new Paragraph(" ", fonte)) { Border = PdfPCell.NO_BORDER, Colspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = espacoNecessario, });

      // Counted before the Add. In the example, the total becomes 1520, exactly two page heights,
      // so the next section starts its math at a page boundary.
      AlturaDoTexto = AlturaDoTexto + pdfTable.CalculateHeights();
      pdfDoc.Add(pdfTable);
    }

    /// <summary>
    /// Renders one complete quotation block for listaItens. The order matters: header tables first,
    /// then the block totals are reset, then the items fill those totals, then the totalization
    /// reads them, followed by seller, notes, payment terms and approval. Payment conditions are
    /// reloaded on every call, so each block's reconciliation starts from the stored values.
    /// </summary>
    private void ImprimeOrcamento(Document pdfDoc, DadosIdentificacaoRevendaParaOrcamento dadosRevenda, ImpressaoOrcamentoModel identificadorOrcamento, DadosClienteAtendimentoBalcao dadosCliente, DadosEnderecoEntregaModel enderecoEntrega, PecOrcamentoModulo modulo, List<PecPecaBalcaoModel> listaItens, DateTime? dataProcessamento = null)
    {
      pdfDoc.Add(ImprimeIdentificacaoRevendaVendedora(pdfDoc, dadosRevenda, identificadorOrcamento));
      pdfDoc.Add(ImprimeIdentificacaoCliente(pdfDoc, dadosCliente, enderecoEntrega, dadosRevenda));

      // PAF-ECF takes precedence. With both flags on, the row uses the document wording, and the
      // DAV wording appears only when PAF-ECF is off.
      if (dadosRevenda.AplicacaoUsaPafEcf)
        pdfDoc.Add(ImprimeInformacaoPafDav(pdfDoc, identificadorOrcamento.InfoContato.Contato, false));
      else if (dadosRevenda.AplicacaoUsaDAV)
        pdfDoc.Add(ImprimeInformacaoPafDav(pdfDoc, identificadorOrcamento.InfoContato.Contato, true));

      // Zeroed per block, so in split mode the second block's totals count only its own items.
      TotalGeral = (decimal)0.0;
      TotalIcmsComoDesconto = (decimal)0.0;
      TotalVlrDesconto = (decimal)0.0;
      TotalIpi = (decimal)0.0;
      TotalIcmsRetido = (decimal)0.0;

      // Must run after the reset above and before the totalization, which reads the TotalGeral and
      // TotalIcmsComoDesconto values filled here.
      ImprimeItens(pdfDoc, modulo, listaItens, identificadorOrcamento, dadosRevenda.AplicacaoUsaPafEcf, dadosRevenda.AplicacaoUsaDAV);

      // BUSCA OS VALORES ADICIONAIS DO ORCAMENTO
      var vendas = SelPecaPaiOrigemModulo.TestaOrigem(identificadorOrcamento.InfoContato);
      // The extra charges are computed from the whole service contact and its origin, not from
      // listaItens. Both blocks in split mode therefore get the same valoresAdicionais.
      var origem = vendas.RetornaOrigem();
      var atendimentoBalcaoModulo = new AtendimentoBalcaoModulo();
      decimal valoresAdicionais = atendimentoBalcaoModulo.CalculaValorAdicional(identificadorOrcamento.InfoContato.Empresa, identificadorOrcamento.InfoContato.Revenda, identificadorOrcamento.InfoContato.Contato, origem);

      // TOTALIZACAO DO ORCAMENTO
      pdfDoc.Add(ImprimeTotalizacaoOrcamento(pdfDoc, TotalGeral, TotalIcmsComoDesconto, valoresAdicionais, identificadorOrcamento.ConfiguraImpressaoOrcamento.CkbSomaOutrasDespesas));

      // VENDEDOR
      VendedorModel dadosVendedor = AtendimentoBalcaoModulo.GetVendedorSelecionado(identificadorOrcamento.InfoContato.Empresa, identificadorOrcamento.InfoContato.Revenda, identificadorOrcamento.InfoContato.Contato);
      // Seller and department are looked up for each block. Both must be non-null, because the
      // seller table reads their fields directly.
      GerDepartamentoModel dadosDepartamento = AtendimentoBalcaoModulo.GetDepartamentoSelecionado(identificadorOrcamento.InfoContato.Empresa, identificadorOrcamento.InfoContato.Revenda, identificadorOrcamento.InfoContato.Contato);
      pdfDoc.Add(FormataIdentificacaoVendedor(pdfDoc.Right - pdfDoc.Left, dadosVendedor, dadosDepartamento));
      pdfDoc.Add(FormataObservacoes(pdfDoc.Right - pdfDoc.Left, identificadorOrcamento.Observacao));

      // CONDICOES DE PAGAMENTO
      List<PecConsultaCondicoesPagamentoAtendimentoBalcaoModel> listaCondicoesPagamento = new PecConsultaAtendimentoBalcaoModulo().GetCondicoesDePagamentoAtendimentoBalcao(identificadorOrcamento.InfoContato.Empresa, identificadorOrcamento.InfoContato.Revenda, identificadorOrcamento.InfoContato.Contato);

      // With no conditions, whether null or empty, the whole payment section is skipped, including
      // its authorization sentence and grid.
      if ((listaCondicoesPagamento != null) && (listaCondicoesPagamento.Count > 0))
      {
        double somaCondicoesPgto = 0;

        foreach (PecConsultaCondicoesPagamentoAtendimentoBalcaoModel cond in listaCondicoesPagamento)
        {
          // Condition values are doubles. The sum is converted to decimal only for the comparison
          // below.
          somaCondicoesPgto += cond.Valor;
        }

        // AJUSTA O TOTAL DAS CONDICOES DE PAGAMENTO PARA QUE NÃO HAJAM ERROS
        decimal diferenca = (TotalGeralOrcamento + valoresAdicionais) - (decimal)somaCondicoesPgto;
        // Any gap of one cent or more is pushed onto the last condition, so the printed payment
        // total matches the quotation. For example, a total of 100.00 plus 5.00 extras against
        // 50.00 + 54.97 gives a difference of 0.03, and the last value becomes 55.00 after
        // Arredonda(2). Gaps under a cent are left alone. The change is made only in this freshly
        // loaded list.
        if (Math.Abs(diferenca) >= 0.01m)
        {
          listaCondicoesPagamento[listaCondicoesPagamento.Count - 1].Valor = (double)((decimal)listaCondicoesPagamento[listaCondicoesPagamento.Count - 1].Valor + diferenca).Arredonda(2);
        }

        ImprimeCondicoesPagamento(pdfDoc, listaCondicoesPagamento, identificadorOrcamento.InfoContato);
      }

      // APROVAÇÃO DO ORÇAMENTO
      pdfDoc.Add(FormataAprovacaoOrcamento(pdfDoc.Right - pdfDoc.Left, dataProcessamento.GetValueOrDefault(DateTime.Now), dadosRevenda.Cidade, dadosCliente.NomeCliente));
    }


    /// <summary>
    /// Prints the payment section: the authorization sentence, the column header, one row per
    /// condition, their total and, if any condition blocks credit, the default note. TotalCredito
    /// sums the values as already reconciled by the caller. Whenever that reconciliation ran, it
    /// equals the quotation total plus extras to the cent.
    /// </summary>
    private void ImprimeCondicoesPagamento(Document pdfDoc, List<PecConsultaCondicoesPagamentoAtendimentoBalcaoModel> condicoesPagamento, DadosIdentificacaoAtendimentoModel infoContato)
    {
      float pdfWidth = pdfDoc.Right - pdfDoc.Left;
      decimal TotalCredito = 0;

      // Numbers print Brazilian style, with comma decimals, dot thousands separators in groups of
      // three, and two decimals under format N. For example, 1234.5 prints as 1.234,50.
      var formatoNumero = new System.Globalization.NumberFormatInfo();
      formatoNumero.NumberDecimalSeparator = ",";
      formatoNumero.NumberGroupSeparator = ".";
      formatoNumero.NumberDecimalDigits = 2;
      formatoNumero.NumberGroupSizes = System.Globalization.NumberFormatInfo.InvariantInfo.NumberGroupSizes;

      // VERIFICA SE O ORCAMENTO POSSUI ALGUMA CONDICAO DE PAGAMENTO QUE BLOQUEIA O CREDITO
      bool bloqueiaCredito = false;

      // CodigoOrigem 32 selects the wording for buying the listed items. Every other origin uses
      // the wording for executing the described services.
      if (infoContato.CodigoOrigem == 32)
      {
        pdfDoc.Add(FormataObservacaoPagamento(pdfWidth, "Estando de acordo com o presente orçamento autorizo (amos) a compra dos itens descritos, na seguinte forma de pagamento:", true));
      }
      else
      {
        pdfDoc.Add(FormataObservacaoPagamento(pdfWidth, "Estando de acordo com o presente orçamento autorizo (amos) a execução dos serviços acima descritos, na seguinte forma de pagamento:", true));
      }
      pdfDoc.Add(FormataCabecalhoCondicoesPagamento(pdfWidth));
      foreach (PecConsultaCondicoesPagamentoAtendimentoBalcaoModel condPgto in condicoesPagamento)
      {
        // One condition with BloqueiaCredito 'S' is enough. The flag is acted on only after every
        // row and the total have printed.
        if (condPgto.BloqueiaCredito == 'S')
          bloqueiaCredito = true;

        pdfDoc.Add(FormataLinhaCondicaoPagamento(pdfWidth, condPgto, formatoNumero));
        TotalCredito += (decimal)condPgto.Valor;
      }

      pdfDoc.Add(FormataTotalCondicaoPagamento(pdfWidth, TotalCredito, formatoNumero));

      if (bloqueiaCredito)
      {
        MelveLin.Pecas.Modulos.PecOrcamentoModulo modOrcamento = new MelveLin.Pecas.Modulos.PecOrcamentoModulo();
        // The note prints only when the lookup returns non-empty text. It is drawn without the top
        // border used for the opening sentence.
        string observacaoPagto = modOrcamento.VerificaObservacaoPadrao(infoContato);
        if (!string.IsNullOrEmpty(observacaoPagto))
        {
          pdfDoc.Add(FormataObservacaoPagamento(pdfWidth, observacaoPagto, false));
        }
      }
    }

    /// <summary>
    /// Builds one full-width row of 10-point text whose height follows its content. The header flag
    /// adds a top border to open the section; otherwise the row has no border.
    /// </summary>
    private PdfPTable FormataObservacaoPagamento(float largura, string observacao, bool header)
    {
      var subTable = new PdfPTable(1);

      subTable.HorizontalAlignment = Element.ALIGN_LEFT;
      subTable.TotalWidth = largura;
      subTable.LockedWidth = true;
      subTable.SetWidths(new float[] { largura });

      var fonteObservacoes = new Font();
      fonteObservacoes.Size = 10f;

      subTable.AddCell(new PdfPCell(new Paragraph(observacao, fonteObservacoes)) { Border = header == true ? PdfPCell.TOP_BORDER : PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_TOP, HorizontalAlignment = Element.ALIGN_LEFT });

      AlturaDoTexto = AlturaDoTexto + subTable.CalculateHeights();

      return subTable;
    }

    /// <summary>
    /// Builds three rows: a bordered OBSERVAÇÕES title of 18 points, the note at its natural
    /// height, and a 24-point blank spacer. A long note makes the table taller, and that growth is
    /// counted in AlturaDoTexto.
    /// </summary>
    private PdfPTable FormataObservacoes(float largura, string observacao)
    {
      var subTable = new PdfPTable(1);

      subTable.HorizontalAlignment = Element.ALIGN_LEFT;
      subTable.TotalWidth = largura;
      subTable.LockedWidth = true;
      subTable.SetWidths(new float[] { largura });

      var fonteObservacoes = new Font();
      fonteObservacoes.Size = 10f;

      subTable.AddCell(new PdfPCell(new Paragraph("OBSERVAÇÕES:", fonteObservacoes)) { Border = PdfPCell.TOP_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 18f });

      subTable.AddCell(new PdfPCell(new Paragraph(observacao, fonteObservacoes)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_TOP, HorizontalAlignment = Element.ALIGN_LEFT });

      subTable.AddCell(new PdfPCell(new Paragraph(" ", fonteObservacoes)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 24f });

      AlturaDoTexto = AlturaDoTexto + subTable.CalculateHeights();

      return subTable;
    }

    /// <summary>
    /// Builds the seller and department block with a signature line. Before its rows it may insert
    /// filler so that the block starts on a new page instead of splitting.
    /// </summary>
    private PdfPTable FormataIdentificacaoVendedor(float largura, VendedorModel dadosVendedor, GerDepartamentoModel dadosDepartamento)
    {
      var subTable = new PdfPTable(5);

      subTable.HorizontalAlignment = Element.ALIGN_LEFT;
      subTable.TotalWidth = largura;
      subTable.LockedWidth = true;
      subTable.SetWidths(new float[] { 84, 48, 324, 202, 59 });

      var fonte = new Font();
      fonte.Size = 9f;

      // Asks whether 48 points still fit on the current page. If not, espacoNecessario is the rest
      // of the page and becomes a filler row; anything under 1 point is treated as no filler. The
      // 12 passed as line height plays no part in the calculation.
      float espacoNecessario = CalculaEspacoParaNaoQuebrarPagina(AlturaDoTexto, AlturaDaPagina, 48f, 12f);
      if (espacoNecessario >= 1.0)
      {
        subTable.AddCell(new PdfPCell(new Paragraph(" ", fonte)) { Border = PdfPCell.NO_BORDER, Colspan = 5, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = espacoNecessario });
      }

      // linha em branco
      subTable.AddCell(new PdfPCell(new Paragraph(" ", fonte)) { Border = PdfPCell.NO_BORDER, Colspan = 5, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 12f });

      // Rows fill five columns: label, right-aligned code, and name spanning the last three. The
      // department row leaves two columns free. The signature caption, whose top border draws the
      // line, and a blank cell fill them, so the caption sits in the fourth column.
      subTable.AddCell(new PdfPCell(new Paragraph("Vendedor:", fonte)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph(dadosVendedor.Vendedor.ToString(), fonte)) { Border = PdfPCell.NO_BORDER, PaddingRight = 7f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph(dadosVendedor.Nome, fonte)) { Border = PdfPCell.NO_BORDER, Colspan = 3, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16f });

      subTable.AddCell(new PdfPCell(new Paragraph("Departamento:", fonte)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph(dadosDepartamento.Departamento.ToString(), fonte)) { Border = PdfPCell.NO_BORDER, PaddingRight = 7f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph(dadosDepartamento.Nome, fonte)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16f });

      subTable.AddCell(new PdfPCell(new Paragraph("Assinatura do Vendedor", fonte)) { Border = PdfPCell.TOP_BORDER, PaddingTop = 2f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph(" ", fonte)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16f });

      subTable.AddCell(new PdfPCell(new Paragraph(" ", fonte)) { Border = PdfPCell.NO_BORDER, Colspan = 5, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 16f });

      AlturaDoTexto = AlturaDoTexto + subTable.CalculateHeights();

      return subTable;
    }

    /// <summary>
    /// Returns the filler height needed to start a block of alturaDoBloco points on a fresh page,
    /// or 0 if the block fits. The loop subtracts whole pages while the total is larger than a
    /// page. With a page of 700 and a total of 1450, it goes to 750 and then 50; 50 + 48 fits, so
    /// it returns 0. A total of 680 gives 680 + 48 &gt; 700, so it returns 20. A total of exactly
    /// 1400 stops at 700 and returns 0. alturaDaLinha is not read.
    /// </summary>
    private float CalculaEspacoParaNaoQuebrarPagina(float alturaDoTexto, float alturaDaPagina, float alturaDoBloco, float alturaDaLinha)
    {
      while (alturaDoTexto > alturaDaPagina)
      {
        alturaDoTexto -= alturaDaPagina;
      }
      if ((alturaDoTexto + alturaDoBloco) > alturaDaPagina)
      {
        return (alturaDaPagina - alturaDoTexto);
      }
      return 0f;
    }
    /// <summary>
    /// Builds the approval block: city and date on the right, then the client's name under a
    /// signature line in the middle column. It reserves 64 points, which matches its 32 + 16 + 16
    /// point rows, and adds filler first when those rows don't fit on the page.
    /// </summary>
    private PdfPTable FormataAprovacaoOrcamento(float largura, DateTime dataAprovacao, string cidade, string nomeCliente)
    {
      var subTable = new PdfPTable(3);

      subTable.HorizontalAlignment = Element.ALIGN_LEFT;
      subTable.TotalWidth = largura;
      subTable.LockedWidth = true;
      subTable.SetWidths(new float[] { 416, 281, 20 });

      var fonteAprovacao = new Font();
      fonteAprovacao.Size = 10f;

      var fonteCliente = new Font();
      fonteCliente.Size = 9f;

      // Same keep-together check as the seller block, with 64 points reserved.
      float espacoNecessario = CalculaEspacoParaNaoQuebrarPagina(AlturaDoTexto, AlturaDaPagina, 64f, 12f);
      if (espacoNecessario >= 1.0)
      {
        subTable.AddCell(new PdfPCell(new Paragraph(" ", fonteAprovacao)) { Border = PdfPCell.NO_BORDER, Colspan = 5, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = espacoNecessario });
      }

      // LINHA EM BRANCO
      subTable.AddCell(new PdfPCell(new Paragraph(" ", fonteAprovacao)) { Border = PdfPCell.NO_BORDER, Colspan = 3, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 32f });

      // Joins the city, the day number, the month name from NomeMes and the year, with ", " after
      // the city and " de " between the date parts.
      String dataAtual = cidade + ", " + dataAprovacao.Day + " de " + dataAprovacao.NomeMes() + " de " + dataAprovacao.Year;

      subTable.AddCell(new PdfPCell(new Paragraph(dataAtual, fonteAprovacao)) { Border = PdfPCell.NO_BORDER, PaddingRight = 20f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 16f });

      subTable.AddCell(new PdfPCell(new Paragraph(" ", fonteAprovacao)) { Border = PdfPCell.NO_BORDER, Colspan = 2, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 16f });

      subTable.AddCell(new PdfPCell(new Paragraph(" ", fonteAprovacao)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 16f });

      subTable.AddCell(new PdfPCell(new Paragraph(nomeCliente, fonteCliente)) { Border = PdfPCell.TOP_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 16f });

      subTable.AddCell(new PdfPCell(new Paragraph(" ", fonteAprovacao)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 16f });

      AlturaDoTexto = AlturaDoTexto + subTable.CalculateHeights();

      return subTable;
    }

    /// <summary>
    /// Builds the totalization table. The first row shows the title, a label chosen from the
    /// ICMS-as-discount and extra-charge amounts, and their sum. The second row shows Total
    /// Líquido. subTotal arrives as the block's TotalGeral and gains the extras only when
    /// ckbSomaOutrasDespesas is set.
    /// </summary>
    private PdfPTable ImprimeTotalizacaoOrcamento(Document document, decimal subTotal, decimal totalIcmsComoDesconto, decimal valoresAdicionais, bool ckbSomaOutrasDespesas)
    {
      var formatoNumero = new System.Globalization.NumberFormatInfo();
      formatoNumero.NumberDecimalSeparator = ",";
      formatoNumero.NumberGroupSeparator = ".";
      formatoNumero.NumberDecimalDigits = 2;
      formatoNumero.NumberGroupSizes = System.Globalization.NumberFormatInfo.InvariantInfo.NumberGroupSizes;

      var subTable = new PdfPTable(3);

      subTable.HorizontalAlignment = Element.ALIGN_LEFT;
      subTable.TotalWidth = document.Right - document.Left;
      subTable.LockedWidth = true;
      subTable.SetWidths(new float[] { 450, 168, 97 });


      var fonteTitulo = new Font();
      fonteTitulo.Size = 10f;

      var fonteOutrasDespesas = new Font();
      fonteOutrasDespesas.Size = 9f;

      subTable.AddCell(new PdfPCell(new Paragraph("Totalização do Orçamento", fonteTitulo)) { Border = PdfPCell.TOP_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 18f });
      // The label depends on two amounts. If ICMS as discount is under 0.01, the label stays
      // "Outras Despesas Acessórias". At 0.01 or more, it becomes the ICMS-only label when extras
      // are under 0.01, and the combined label otherwise. For example, ICMS 3.00 with extras 0.00
      // shows the ICMS label beside 3,00.
      string OutrasDespesasDescricao = "Outras Despesas Acessórias:";
      if (totalIcmsComoDesconto >= (decimal)0.01)
      {
        if (valoresAdicionais < (decimal)0.01)
        {
          OutrasDespesasDescricao = "ICMS Como Desconto(-):";
        }
        else
        {
          OutrasDespesasDescricao = "Outras Desp. Acess.+ ICMS Como Desconto(-):";
        }
      }
      subTable.AddCell(new PdfPCell(new Paragraph(OutrasDespesasDescricao, fonteOutrasDespesas)) { Border = PdfPCell.TOP_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 18f });
      // The amount is always the sum of ICMS as discount and extras. For example, 3.00 and 5.00
      // print 8,00 under the combined label.
      subTable.AddCell(new PdfPCell(new Paragraph((totalIcmsComoDesconto + valoresAdicionais).ToString("N", formatoNumero), fonteOutrasDespesas)) { Border = PdfPCell.TOP_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 18f });

      subTable.AddCell(new PdfPCell(new Paragraph("Total Líquido:", fonteOutrasDespesas)) { Border = PdfPCell.BOTTOM_BORDER, Colspan = 2, VerticalAlignment = Element.ALIGN_TOP, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 18f });

      // For example, TotalGeral 118.00 with extras 5.00 prints 123,00 when the option is on and
      // 118,00 when it is off. The payment section compares against TotalGeralOrcamento plus
      // extras whatever this option says.
      if (ckbSomaOutrasDespesas)
        subTotal += valoresAdicionais;

      subTable.AddCell(new PdfPCell(new Paragraph(subTotal.ToString("N", formatoNumero), fonteOutrasDespesas)) { Border = PdfPCell.BOTTOM_BORDER, VerticalAlignment = Element.ALIGN_TOP, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 18f });

      AlturaDoTexto = AlturaDoTexto + subTable.CalculateHeights();

      return subTable;
    }

    /// <summary>
    /// Builds a bold identification row with the contact number padded to ten digits, so 123
    /// becomes 0000000123. The wording is for DAV or for a document, and is followed by a blank
    /// line for writing the fiscal document number by hand.
    /// </summary>
    private PdfPTable ImprimeInformacaoPafDav(Document document, long contato, bool usaDAV)
    {
      string pafDav;

      if (usaDAV)
        pafDav = $"Nro. do DAV : {contato:0000000000}                                      | Nro. do Documento Fiscal: ________________";
      else
        pafDav = $"Nro. do Documento : {contato:0000000000}                                      | Nro. do Documento Fiscal: ________________";


      float pdfWidth = document.Right - document.Left;

      var subTable = new PdfPTable(1);
      subTable.HorizontalAlignment = Element.ALIGN_LEFT;
      subTable.TotalWidth = pdfWidth;
      subTable.LockedWidth = true;
      subTable.SetWidths(new float[] { pdfWidth });

      var fonteDocumentoIdentificacao = new Font();
      fonteDocumentoIdentificacao.Size = 10f;
      fonteDocumentoIdentificacao.SetStyle("bold");

      subTable.AddCell(new PdfPCell(new Paragraph(pafDav, fonteDocumentoIdentificacao)) { Border = PdfPCell.TOP_BORDER | PdfPCell.BOTTOM_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 2f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 20f });
      // A second bordered cell carries the recipient heading, also 20 points high with left
      // padding of 2.
      subTable.AddCell(new PdfPCell(new Paragraph("Identificação do Destinatário", fonteDocumentoIdentificacao)) { Border = PdfPCell.TOP_BORDER | PdfPCell.BOTTOM_BORDER, Colspan = 7, Rowspan = 1, PaddingLeft = 2f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 20f });

      AlturaDoTexto = AlturaDoTexto + subTable.CalculateHeights();

      return subTable;
    }

    /// <summary>
    /// Writes the items section: a title row, an optional tax header, the column header, then for
    /// each item a detail row and an optional tax row, and finally the sub-total row. As it goes,
    /// it adds each item into the block totals, which the caller reads afterwards. vlrTotalLiquido
    /// accumulates the same per-item amount as TotalGeral.
    /// </summary>
    private decimal ImprimeItens(Document document, PecOrcamentoModulo modulo, List<PecPecaBalcaoModel> listaItens, ImpressaoOrcamentoModel identificadorOrcamento, bool aplicacaoUsaPafEcf, bool aplicacaoUsaDAV)
    {

      var formatoNumero = new System.Globalization.NumberFormatInfo();
      formatoNumero.NumberDecimalSeparator = ",";
      formatoNumero.NumberGroupSeparator = ".";
      formatoNumero.NumberDecimalDigits = 2;
      formatoNumero.NumberGroupSizes = System.Globalization.NumberFormatInfo.InvariantInfo.NumberGroupSizes;


      // IDENTIFICADOR ITENS
      document.Add(FormataLinhaIdentificadorRegiao(document.Right - document.Left, "Itens:"));

      // The tax header comes before the item header. With taxes on, the two headers sit above the
      // first item, and each item is followed by its own tax row.
      if (identificadorOrcamento.ConfiguraImpressaoOrcamento.CkbImprimeImpostos)
      {
        document.Add(FormataLinhaCabecalhoImpostos(document.Right - document.Left));
      }
      // CABECALHO DOS ITENS
      document.Add(FormataLinhaCabecalhoItens(document.Right - document.Left, identificadorOrcamento.ConfiguraImpressaoOrcamento.CkbImprimePromocao, identificadorOrcamento.ConfiguraImpressaoOrcamento.CkbImprimeDesconto, identificadorOrcamento.ConfiguraImpressaoOrcamento.CkbImprimeDescrSeparada, identificadorOrcamento.ConfiguraImpressaoOrcamento.CkbImprimeMarca));
      decimal vlrTotalLiquido = (decimal)0.0;
      foreach (PecPecaBalcaoModel rowItem in listaItens)
      {
        //VALOR TOTAL
        vlrTotalLiquido = vlrTotalLiquido + rowItem.ValTotal + rowItem.ValorIcmsRetido.GetValueOrDefault(0) + rowItem.ValFcpSt.GetValueOrDefault(0) + rowItem.ValIpi.GetValueOrDefault(0);
        TotalGeral = TotalGeral + rowItem.ValTotal + rowItem.ValorIcmsRetido.GetValueOrDefault(0) + rowItem.ValFcpSt.GetValueOrDefault(0) + rowItem.ValIpi.GetValueOrDefault(0);

        TotalIcmsComoDesconto = TotalIcmsComoDesconto + rowItem.ValIcmsComoDesconto.GetValueOrDefault(0);

        TotalVlrDesconto = TotalVlrDesconto + rowItem.ValDesconto;
        TotalIpi = TotalIpi + rowItem.ValIpi.GetValueOrDefault(0);
        TotalIcmsRetido = TotalIcmsRetido + rowItem.ValorIcmsRetido.GetValueOrDefault(0);

        // Complementary data is fetched per item for the quotation date. Its Promocao,
        // EmFaltaDeEstoque and GrupoDesconto values feed the detail row, and EmFaltaDeEstoque also
        // feeds the tax row.
        PecInformacoesItemOrcamentoModel informacoesComplementaresDoItem = modulo.InformacoesComplementaresDoItem(rowItem, identificadorOrcamento.DataOrcamento);

        // IDENTIFICACAO PECAS 
        document.Add(FormataLinhaDetalhesAtendimento(document, rowItem, informacoesComplementaresDoItem, formatoNumero, aplicacaoUsaPafEcf, aplicacaoUsaDAV, identificadorOrcamento.ConfiguraImpressaoOrcamento));
        if (identificadorOrcamento.ConfiguraImpressaoOrcamento.CkbImprimeImpostos)
        {
          document.Add(FormataLinhaImpostosItens(document.Right - document.Left, rowItem, informacoesComplementaresDoItem, formatoNumero));
        }
      }

      // LINHA TOTALIZACAO
      document.Add(FormataLinhaTotalAtendimento(document.Right - document.Left, TotalIcmsRetido.ToString("N", formatoNumero), TotalVlrDesconto.ToString("N", formatoNumero), TotalIcmsComoDesconto.ToString("N", formatoNumero), TotalIpi.ToString("N", formatoNumero), TotalGeral.ToString("N", formatoNumero), identificadorOrcamento.ConfiguraImpressaoOrcamento.CkbImprimeImpostos));
      return vlrTotalLiquido;
    }
    /// <summary>
    /// Builds the per-item tax row of ten cells matching the tax header. The narrow first cell
    /// repeats the '*' marker when EmFaltaDeEstoque is set. It is followed by the ICMS base, rate
    /// and value, the retained ICMS base, rate and value, and the FCP ST base, rate and value.
    /// </summary>
    private PdfPTable FormataLinhaImpostosItens(float largura, PecPecaBalcaoModel item, PecInformacoesItemOrcamentoModel dadosComplementares, System.Globalization.NumberFormatInfo formatoNumero)
    {
      float alturaFonte = 16;

      var subTable = new PdfPTable(10);

      subTable.HorizontalAlignment = Element.ALIGN_LEFT;
      subTable.TotalWidth = largura;
      subTable.LockedWidth = true;
      // The first two widths add up to 177, the same as the header's first two. The right-aligned
      // base amount therefore ends under its heading, and the remaining eight widths match the
      // header exactly.
      subTable.SetWidths(new float[] { 61, 116, 50, 60, 79, 79, 79, 79, 50, 60 });

      var fonteNormal = new Font();
      fonteNormal.Size = 8f;

      // ESPACO IGUAL AO DAS POSICOES DO INICIO ATÉ QTD
      subTable.AddCell(new PdfPCell(new Paragraph(dadosComplementares.EmFaltaDeEstoque ? "*" : " ", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_TOP, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });

      subTable.AddCell(new PdfPCell(new Paragraph(item.BaseIcms.GetValueOrDefault(0).ToString("N", formatoNumero), fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_TOP, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph(item.AliquotaIcms.GetValueOrDefault(0).ToString("N", formatoNumero), fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_TOP, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph(item.ValorIcms.GetValueOrDefault(0).ToString("N", formatoNumero), fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_TOP, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });
      // Retained base and rate print blank when null, whereas the other nullable amounts print
      // 0,00.
      subTable.AddCell(new PdfPCell(new Paragraph(item.BaseIcmsRetido.HasValue ? item.BaseIcmsRetido.Value.ToString("N", formatoNumero) : " ", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_TOP, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph(item.AliqIcmsRetido.HasValue ? item.AliqIcmsRetido.Value.ToString("N", formatoNumero) : " ", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_TOP, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph(item.ValorIcmsRetido.GetValueOrDefault(0).ToString("N", formatoNumero), fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_TOP, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });


      subTable.AddCell(new PdfPCell(new Paragraph(item.ValBcfcpSt.GetValueOrDefault(0).ToString("N", formatoNumero), fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_TOP, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph(item.AliqFcpSt.GetValueOrDefault(0).ToString("N", formatoNumero), fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_TOP, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph(item.ValFcpSt.GetValueOrDefault(0).ToString("N", formatoNumero), fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_TOP, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });

      AlturaDoTexto = AlturaDoTexto + subTable.CalculateHeights();

      return subTable;
    }
    /// <summary>
    /// Builds a section title row of a fixed 20 points with top and bottom borders, spanning the
    /// full width.
    /// </summary>
    private PdfPTable FormataLinhaIdentificadorRegiao(float largura, string identificador)
    {
      var subTable = new PdfPTable(1);

      subTable.HorizontalAlignment = Element.ALIGN_LEFT;
      subTable.TotalWidth = largura;
      subTable.LockedWidth = true;
      subTable.SetWidths(new float[] { largura });

      var fonteCabecalho = new Font();
      fonteCabecalho.Size = 10f;

      subTable.AddCell(new PdfPCell(new Paragraph(identificador, fonteCabecalho)) { Border = PdfPCell.TOP_BORDER | PdfPCell.BOTTOM_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 20f });

      AlturaDoTexto = AlturaDoTexto + subTable.CalculateHeights();

      return subTable;
    }


    /// <summary>
    /// Builds the tax column headings. The first spans two columns (117 + 60), so its right edge
    /// lines up with the base amount in each tax row.
    /// </summary>
    private PdfPTable FormataLinhaCabecalhoImpostos(float largura)
    {
      float alturaFonte = 14;

      var subTable = new PdfPTable(10);

      subTable.HorizontalAlignment = Element.ALIGN_LEFT;
      subTable.TotalWidth = largura;
      subTable.LockedWidth = true;
      subTable.SetWidths(new float[] { 117, 60, 50, 60, 79, 79, 79, 79, 50, 60 });

      var fonteNormal = new Font();
      fonteNormal.Size = 8f;

      subTable.AddCell(new PdfPCell(new Paragraph("Base ICMS", fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 2, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph("Alíq. ICMS", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph("Valor ICMS", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph("Base ICMS Ret.", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph("Alíq. ICMS Ret.", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph("Valor ICMS Ret.", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph("Base FCP ST", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph("% FCP ST", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph("Vlr. FCP ST", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });

      AlturaDoTexto = AlturaDoTexto + subTable.CalculateHeights();

      return subTable;
    }

    /// <summary>
    /// Builds the item column header in thirteen columns mirroring FormataLinhaDetalhesAtendimento.
    /// The options decide whether the promotion column is wide, whether the description shares the
    /// line, whether Marca or NCM is shown, and whether discount headings are printed.
    /// </summary>
    private PdfPTable FormataLinhaCabecalhoItens(float largura, bool ckbImprimePromocao, bool ckbImprimeDesconto, bool ckbImprimeDescrSeparada, bool CkbImprimeMarca)
    {
      float alturaFonte = 14;
      // Despite the name, this is a column width: 55 with promotion and 7 without. The fourth
      // column takes 121 minus it, so the pair always sums to 121 and the columns to their right
      // keep their place.
      float alturaDasPecas;

      if (ckbImprimePromocao == true)
        alturaDasPecas = 55;
      else
        alturaDasPecas = 7;

      var subTable = new PdfPTable(13);

      subTable.HorizontalAlignment = Element.ALIGN_LEFT;
      subTable.TotalWidth = largura;
      subTable.LockedWidth = true;
      subTable.SetWidths(new float[] { alturaDasPecas, 5, 101, 121 - alturaDasPecas, 46, 22, 67, 25, 42, 76, 100, 59, 46 });

      var fonteNormal = new Font();
      fonteNormal.Size = 8f;

      subTable.AddCell(new PdfPCell(new Paragraph(ckbImprimePromocao == true ? "Promoção" : " ", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph(" ", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });

      // With a separate description, Item spans the code and description columns. A second row
      // then places Descrição under Item after two empty columns. Either way, each row totals
      // thirteen cells.
      if (ckbImprimeDescrSeparada == true)
      {
        subTable.AddCell(new PdfPCell(new Paragraph("Item", fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 2, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = alturaFonte });
      }
      else
      {
        subTable.AddCell(new PdfPCell(new Paragraph("Item", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = alturaFonte });
        subTable.AddCell(new PdfPCell(new Paragraph("Descrição", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = alturaFonte });
      }

      if (CkbImprimeMarca == true)
      {
        subTable.AddCell(new PdfPCell(new Paragraph("Marca", fonteNormal)) { Border = PdfPCell.NO_BORDER, PaddingLeft = 3, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = alturaFonte });
      }
      else
      {
        subTable.AddCell(new PdfPCell(new Paragraph("NCM", fonteNormal)) { Border = PdfPCell.NO_BORDER, PaddingLeft = 3, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = alturaFonte });
      }
      subTable.AddCell(new PdfPCell(new Paragraph("GD", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph("Vlr. Unitário", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph("Qtd.", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph(ckbImprimeDesconto == true ? "% Desc" : " ", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph(ckbImprimeDesconto == true ? "Vlr.Desconto" : " ", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph("ICMS Como Desc.", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph("Vl. IPI", fonteNormal)) { Border = PdfPCell.NO_BORDER, PaddingLeft = 3, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = alturaFonte });
      subTable.AddCell(new PdfPCell(new Paragraph("Vlr. Total", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });
      if (ckbImprimeDescrSeparada == true)
      {
        subTable.AddCell(new PdfPCell(new Paragraph(" ", fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 2, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = alturaFonte });
        subTable.AddCell(new PdfPCell(new Paragraph("Descrição", fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 11, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = alturaFonte });
      }
      AlturaDoTexto = AlturaDoTexto + subTable.CalculateHeights();

      return subTable;
    }

    /// <summary>
    /// Builds the client block: a heading that depends on PAF-ECF/DAV mode, then four rows of seven
    /// columns. Document number, CEP, street, complement and phone go through the anonymizing
    /// helper; neighborhood, name, city, UF and extension print as stored.
    /// </summary>
    private PdfPTable ImprimeIdentificacaoCliente(Document document, DadosClienteAtendimentoBalcao dadosCliente, DadosEnderecoEntregaModel enderecoEntrega, DadosIdentificacaoRevendaParaOrcamento dadosRevenda)
    {
      var subTable = new PdfPTable(7);

      subTable.HorizontalAlignment = Element.ALIGN_LEFT;
      subTable.TotalWidth = document.Right - document.Left;
      subTable.LockedWidth = true;
      subTable.SetWidths(new float[] { 88, 57, 271, 49, 144, 50, 55 });

      var fonteCabecalho = new Font();
      fonteCabecalho.Size = 10f;

      if (dadosRevenda.AplicacaoUsaPafEcf || dadosRevenda.AplicacaoUsaDAV)
        subTable.AddCell(new PdfPCell(new Paragraph("Identificação do Destinatário", fonteCabecalho)) { Border = PdfPCell.TOP_BORDER | PdfPCell.BOTTOM_BORDER, Colspan = 7, Rowspan = 1, PaddingLeft = 2f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 20f });
      else
        subTable.AddCell(new PdfPCell(new Paragraph("Dados do Cliente:", fonteCabecalho)) { Border = PdfPCell.TOP_BORDER | PdfPCell.BOTTOM_BORDER, Colspan = 7, Rowspan = 1, PaddingLeft = 2f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 20f });


      var fonteNormal = new Font();
      fonteNormal.Size = 10f;

      subTable.AddCell(new PdfPCell(new Paragraph("Cliente:", fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 2f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 15f });

      subTable.AddCell(new PdfPCell(new Paragraph(dadosCliente.Cliente.ToString(), fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 15f });

      // A CgcCpf of 11 characters or fewer is masked as CPF, and a longer one as CNPJ. The length
      // is measured before formatting, and CgcCpf must not be null.
      subTable.AddCell(new PdfPCell(new Paragraph(dadosCliente.CgcCpf.Length <= 11 ? AnonimizarClienteRenault(dadosCliente.CgcCpf.FormataCgcCpf(), "CPF") : AnonimizarClienteRenault(dadosCliente.CgcCpf.FormataCgcCpf(), "CNPJ"), fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 15f });

      subTable.AddCell(new PdfPCell(new Paragraph("Bairro:", fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 15f });
      subTable.AddCell(new PdfPCell(new Paragraph(enderecoEntrega.Bairro, fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 3, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 15f });

      subTable.AddCell(new PdfPCell(new Paragraph("Nome:", fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 2f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 15f });

      subTable.AddCell(new PdfPCell(new Paragraph(dadosCliente.NomeCliente, fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 2, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 15f });

      subTable.AddCell(new PdfPCell(new Paragraph("CEP:", fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 15f });

      // Cep is zero-padded to eight digits and a hyphen is inserted after the fifth, so 1234567
      // becomes 01234-567.
      subTable.AddCell(new PdfPCell(new Paragraph(AnonimizarClienteRenault(enderecoEntrega.Cep.ToString("00000000").Insert(5, "-"), "CEP"), fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 3, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 15f });



      subTable.AddCell(new PdfPCell(new Paragraph("Endereço:", fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 2f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 15f });

      subTable.AddCell(new PdfPCell(new Paragraph(AnonimizarClienteRenault(enderecoEntrega.Logradouro, "ENDERECO"), fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 2, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 15f });

      subTable.AddCell(new PdfPCell(new Paragraph("Cidade:", fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 15f });

      subTable.AddCell(new PdfPCell(new Paragraph(enderecoEntrega.Cidade, fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 2, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 15f });

      // An empty UF becomes two spaces in the model itself. The change stays on enderecoEntrega
      // for a second block and for the caller.
      if (string.IsNullOrEmpty(enderecoEntrega.Uf))
        enderecoEntrega.Uf = "  ";

      subTable.AddCell(new PdfPCell(new Paragraph("UF: " + enderecoEntrega.Uf, fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 15f });


      subTable.AddCell(new PdfPCell(new Paragraph("Complemento:", fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 2f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 17f });

      subTable.AddCell(new PdfPCell(new Paragraph(AnonimizarClienteRenault(enderecoEntrega.Complemento, "COMPLTO"), fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 2, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 17f });

      subTable.AddCell(new PdfPCell(new Paragraph("Fone:", fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 17f });


      // DDD 47 and phone 33334444 give "( 47 ) 33334444", and a missing part becomes a single
      // space. The whole string is masked as one value.
      string Temp = (enderecoEntrega.DddTelefone.HasValue ? "( " + enderecoEntrega.DddTelefone.Value.ToString().Trim() + " ) " : " ") +
                  (enderecoEntrega.Telefone.HasValue ? enderecoEntrega.Telefone.Value.ToString() : " ");
      subTable.AddCell(new PdfPCell(new Paragraph(AnonimizarClienteRenault(Temp, "TELEFONE"), fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 17f });

      subTable.AddCell(new PdfPCell(new Paragraph("Ramal:", fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 17f });

      subTable.AddCell(new PdfPCell(new Paragraph(enderecoEntrega.Ramal.HasValue ? enderecoEntrega.Ramal.Value.ToString() : " ", fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 17f });

      AlturaDoTexto = AlturaDoTexto + subTable.CalculateHeights();

      return subTable;
    }

    /// <summary>
    /// Builds the store header in four columns: name, quotation number in PAF-ECF/DAV mode, address
    /// with city and UF, phone and e-mail, CNPJ with the quotation date, and state registration
    /// with the validity date. Dates print as dd/MM/yyyy.
    /// </summary>
    private PdfPTable ImprimeIdentificacaoRevendaVendedora(Document document, DadosIdentificacaoRevendaParaOrcamento dadosRevenda, ImpressaoOrcamentoModel identificadorOrcamento)
    {
      var subTable = new PdfPTable(4);

      subTable.HorizontalAlignment = Element.ALIGN_LEFT;
      subTable.TotalWidth = document.Right - document.Left;
      subTable.LockedWidth = true;
      subTable.SetWidths(new float[] { 300, 190, 120, 100 });

      var fonteNomeRevenda = new Font();
      fonteNomeRevenda.Size = 10f;

      subTable.AddCell(new PdfPCell(new Paragraph(dadosRevenda.NomeRevenda, fonteNomeRevenda)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 17f });

      if (dadosRevenda.AplicacaoUsaPafEcf || dadosRevenda.AplicacaoUsaDAV)
      {
        subTable.AddCell(new PdfPCell(new Paragraph($"Nro.: {identificadorOrcamento.NumeroOrcamento}", fonteNomeRevenda)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 17f });
        subTable.AddCell(new PdfPCell(new Paragraph(" ", fonteNomeRevenda)) { Border = PdfPCell.NO_BORDER, Colspan = 2, FixedHeight = 17f });
      }
      else
      {
        subTable.AddCell(new PdfPCell(new Paragraph(" ", fonteNomeRevenda)) { Border = PdfPCell.NO_BORDER, Colspan = 3, FixedHeight = 17f });
      }


      string enderecoRevenda;
      enderecoRevenda = dadosRevenda.Endereco;
      if (!string.IsNullOrEmpty(dadosRevenda.Complemento))
        enderecoRevenda = enderecoRevenda + ", " + dadosRevenda.Complemento;

      // The number is appended only when it is positive and the raw Endereco has no comma. For
      // example, "Rua A" with complement "Sala 2" and number 100 gives "Rua A, Sala 2, 100". "Rua
      // A, 100" gets no number added, even when a complement follows.
      if ((dadosRevenda.Numero > 0) && (!dadosRevenda.Endereco.Contains(",")))
        enderecoRevenda = enderecoRevenda + $", {dadosRevenda.Numero}";

      subTable.AddCell(new PdfPCell(new Paragraph(enderecoRevenda, fonteNomeRevenda)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 2f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 17f });

      subTable.AddCell(new PdfPCell(new Paragraph("Cidade: " + dadosRevenda.Cidade, fonteNomeRevenda)) { Border = PdfPCell.NO_BORDER, Colspan = 2, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 17f });

      subTable.AddCell(new PdfPCell(new Paragraph("UF: " + dadosRevenda.Uf, fonteNomeRevenda)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 17f });

      // The label always starts with "Telefone ", and the DDD and number are appended only when
      // present.
      string stringTemp = "Telefone ";

      if (dadosRevenda.DddTelefone.HasValue)
        stringTemp = stringTemp + $"( {dadosRevenda.DddTelefone.Value} ) ";
      if (dadosRevenda.Telefone.HasValue)
        stringTemp = stringTemp + $"{dadosRevenda.Telefone.Value} ";

      subTable.AddCell(new PdfPCell(new Paragraph(stringTemp, fonteNomeRevenda)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 2f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 17f });

      string stringTemp22;

      // An empty or null e-mail still prints the bare label.
      if (string.IsNullOrEmpty(dadosRevenda.Email))
        stringTemp22 = "E-Mail: ";
      else
        stringTemp22 = "E-Mail: " + dadosRevenda.Email;

      subTable.AddCell(new PdfPCell(new Paragraph(stringTemp22, fonteNomeRevenda)) { Border = PdfPCell.NO_BORDER, Colspan = 3, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 17f });

      subTable.AddCell(new PdfPCell(new Paragraph("C.N.P.J. " + dadosRevenda.Cnpj.FormataCgcCpf(), fonteNomeRevenda)) { Border = PdfPCell.NO_BORDER, Colspan = 2, Rowspan = 1, PaddingLeft = 2f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 17f });


      subTable.AddCell(new PdfPCell(new Paragraph("Data do Orçamento: ", fonteNomeRevenda)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 17f });

      subTable.AddCell(new PdfPCell(new Paragraph(identificadorOrcamento.DataOrcamento.ToString("dd/MM/yyyy"), fonteNomeRevenda)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 17f });


      subTable.AddCell(new PdfPCell(new Paragraph("Inscrição Estadual: " + dadosRevenda.InscricaoEstadual, fonteNomeRevenda)) { Border = PdfPCell.NO_BORDER, Colspan = 2, Rowspan = 1, PaddingLeft = 2f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 17f });

      subTable.AddCell(new PdfPCell(new Paragraph("Data de Validade: ", fonteNomeRevenda)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 17f });
      subTable.AddCell(new PdfPCell(new Paragraph(identificadorOrcamento.DataValidade.ToString("dd/MM/yyyy"), fonteNomeRevenda)) { Border = PdfPCell.NO_BORDER, Colspan = 1, Rowspan = 1, PaddingLeft = 0f, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 17f });

      AlturaDoTexto = AlturaDoTexto + subTable.CalculateHeights();

      return subTable;
    }

    /// <summary>
    /// Builds one payment row in five columns whose outer columns are empty margins without
    /// borders. Description, number of days and value keep the default cell border, forming a boxed
    /// grid between the margins.
    /// </summary>
    private PdfPTable FormataLinhaCondicaoPagamento(float largura, PecConsultaCondicoesPagamentoAtendimentoBalcaoModel condicaoPagamento, System.Globalization.NumberFormatInfo formatoNumero)
    {
      var subTable = new PdfPTable(5);

      subTable.HorizontalAlignment = Element.ALIGN_LEFT; ;
      subTable.TotalWidth = largura;
      subTable.LockedWidth = true;
      subTable.SetWidths(new float[] { 114, 264, 72, 153, 114 });

      var fonteDados = new Font();
      fonteDados.Size = 10f;

      subTable.AddCell(new PdfPCell(new Paragraph(" ", fonteDados)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph(condicaoPagamento.DescricaoPagamento, fonteDados)) { VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph(condicaoPagamento.NumeroDeDias.ToString(), fonteDados)) { VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph(condicaoPagamento.Valor.ToString("N", formatoNumero), fonteDados)) { VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph(" ", fonteDados)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 16f });

      AlturaDoTexto = AlturaDoTexto + subTable.CalculateHeights();

      return subTable;
    }

    /// <summary>
    /// Builds the total row on the same widths. The label spans the description and days columns,
    /// and the boxed total lands in the value column.
    /// </summary>
    private PdfPTable FormataTotalCondicaoPagamento(float largura, decimal valorTotal, System.Globalization.NumberFormatInfo formatoNumero)
    {
      var subTable = new PdfPTable(5);

      subTable.HorizontalAlignment = Element.ALIGN_LEFT; ;
      subTable.TotalWidth = largura;
      subTable.LockedWidth = true;
      subTable.SetWidths(new float[] { 114, 264, 72, 153, 114 });

      var fonteDados = new Font();
      fonteDados.Size = 10f;

      subTable.AddCell(new PdfPCell(new Paragraph(" ", fonteDados)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph("Total Líquido do Orçamento    ", fonteDados)) { Border = PdfPCell.NO_BORDER, Colspan = 2, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph(valorTotal.ToString("N", formatoNumero), fonteDados)) { VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph(" ", fonteDados)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 16f });

      AlturaDoTexto = AlturaDoTexto + subTable.CalculateHeights();

      return subTable;
    }

    /// <summary>
    /// Builds the heading row for the payment grid on the same five widths, so the headings line up
    /// with the condition rows below.
    /// </summary>
    private PdfPTable FormataCabecalhoCondicoesPagamento(float largura)
    {
      var subTable = new PdfPTable(5);

      subTable.HorizontalAlignment = Element.ALIGN_LEFT; ;
      subTable.TotalWidth = largura;
      subTable.LockedWidth = true;
      subTable.SetWidths(new float[] { 114, 264, 72, 153, 114 });

      var fonteDados = new Font();
      fonteDados.Size = 10f;

      subTable.AddCell(new PdfPCell(new Paragraph(" ", fonteDados)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph("Condições de Pagamento", fonteDados)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph("Nro. dias", fonteDados)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph("Valor", fonteDados)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph(" ", fonteDados)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 16f });

      AlturaDoTexto = AlturaDoTexto + subTable.CalculateHeights();

      return subTable;
    }

    /// <summary>
    /// Renders one item row in thirteen columns. The displayed unit price, discount, discount
    /// percentage and line total are computed from the item's fields rather than printed from
    /// ValTotal.
    /// </summary>
    private PdfPTable FormataLinhaDetalhesAtendimento(Document document, PecPecaBalcaoModel item, PecInformacoesItemOrcamentoModel dadosComplementares, System.Globalization.NumberFormatInfo formatoNumero, bool aplicacaoUsaPafEcf, bool aplicacaoUsaDAV, ConfiguraImpressaoOrcamentoModel configuraImpressao)
    {
      float alturaFonte = 14;
      // Width of the promotion column, 50 with promotion and 2 without. The fourth column takes
      // 121 minus it, so the pair keeps a fixed sum.
      float alturaDasPecas;

      if (configuraImpressao.CkbImprimePromocao)
        alturaDasPecas = 50;
      else
        alturaDasPecas = 2;

      var subTable = new PdfPTable(13);

      subTable.HorizontalAlignment = Element.ALIGN_LEFT;
      subTable.TotalWidth = document.Right - document.Left;
      subTable.LockedWidth = true;
      subTable.SetWidths(new float[] { alturaDasPecas, 10, 101, 121 - alturaDasPecas, 46, 18, 66, 23, 42, 80, 80, 55, 73 });

      var fonteNormal = new Font();
      fonteNormal.Size = 8f;

      var fontePreco = new Font();
      fontePreco.Size = 7f;

      var fonteNormal12 = new Font();
      fonteNormal12.Size = 8f;
      fonteNormal12.SetStyle("bold");

      // The promotion column shows dadosComplementares.Promocao in bold only when the promotion
      // option is on; otherwise it holds a blank.
      subTable.AddCell(new PdfPCell(new Paragraph(configuraImpressao.CkbImprimePromocao ? dadosComplementares.Promocao.ToString() : " ", fonteNormal12)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = alturaFonte });

      // A '*' marks items flagged EmFaltaDeEstoque, and the tax row repeats the same mark.
      subTable.AddCell(new PdfPCell(new Paragraph(dadosComplementares.EmFaltaDeEstoque ? "*" : " ", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });

      // Under PAF-ECF, the PAF code is left-padded with zeros to 14 characters or cut to its first
      // 14, so "12345" becomes "00000000012345". Outside PAF-ECF it is used exactly as read.
      string decimalCompleto = item.ItemEstoquePubPaf;
      if ((aplicacaoUsaPafEcf == true) && (decimalCompleto.Length != 14))
      {
        while (decimalCompleto.Length < 14)
        {
          decimalCompleto = "0" + decimalCompleto;
        }
        if (decimalCompleto.Length > 14)
        {
          decimalCompleto = decimalCompleto.Substring(0, 14);
        }
      }

      // Code choice: CkbNaoImprimeCodigo prints nothing. Otherwise CkbImprimeCodigoInterno prints
      // the internal ItemEstoque, zero-padded to 14 digits in PAF-ECF or DAV mode. Without that
      // option, PAF-ECF or DAV prints decimalCompleto, which is padded only under PAF-ECF, and any
      // other mode prints ItemEstoquePub.
      string itemEstoque = configuraImpressao.CkbNaoImprimeCodigo == true ? " " :
                      configuraImpressao.CkbImprimeCodigoInterno.GetValueOrDefault(false) ? (aplicacaoUsaDAV || aplicacaoUsaPafEcf) ? item.ItemEstoque.ToString("00000000000000") : item.ItemEstoque.ToString() :
                      (aplicacaoUsaDAV || aplicacaoUsaPafEcf) ? decimalCompleto : item.ItemEstoquePub;

      if (configuraImpressao.CkbImprimeDescrSeparada)
      {
        subTable.AddCell(new PdfPCell(new Paragraph(itemEstoque, fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 2, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = alturaFonte });
      }
      else
      {
        subTable.AddCell(new PdfPCell(new Paragraph(itemEstoque, fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = alturaFonte });

        subTable.AddCell(new PdfPCell(new Paragraph(item.DesItemEstoque, fontePreco)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = alturaFonte });
      }

      if (configuraImpressao.CkbImprimeMarca)
      {
        subTable.AddCell(new PdfPCell(new Paragraph(item.Marca, fontePreco)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = alturaFonte });
      }
      else
      {
        subTable.AddCell(new PdfPCell(new Paragraph(item.PosicaoFiscal.HasValue ? item.PosicaoFiscal.ToString() : " ", fontePreco)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = alturaFonte });
      }

      subTable.AddCell(new PdfPCell(new Paragraph(dadosComplementares.GrupoDesconto, fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = alturaFonte });

      // The shown discount excludes the ICMS-as-discount part. Anything under one cent, negatives
      // included, shows as 0.00. For example, ValDesconto 10.00 with 3.00 ICMS as discount shows
      // 7.00.
      decimal valDesconto = item.ValDesconto - item.ValIcmsComoDesconto.GetValueOrDefault(0);
      if (valDesconto < 0.01m)
        valDesconto = 0.00m;
      else
        valDesconto = valDesconto.Arredonda(2);

      // The unit price is PrecoPublicoAtual when the promotion-price option is set or the
      // valuation type is Promocao; otherwise it is ValUnitario.
      decimal valUnitario = (configuraImpressao.CkbImprimeValorUnitarioPromocao.GetValueOrDefault(false) == true) || (configuraImpressao.TipoValorizacao == ConfiguraImpressaoOrcamentoModel.RadioTipoValorizacao.Promocao)
                        ? item.PrecoPublicoAtual : item.ValUnitario;

      // The net unit price spreads the shown discount over the quantity: 50.00 - 7.00 / 2 = 46.50.
      // This needs a nonzero Quantidade, since decimal division by zero throws.
      if (configuraImpressao.CkbImprimeValorLiquidoUnitario.GetValueOrDefault(false) == true)
      {
        valUnitario = (valUnitario - valDesconto / item.Quantidade).Arredonda(2);
      }

      subTable.AddCell(new PdfPCell(new Paragraph(valUnitario.ToString("N", formatoNumero), fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });

      // Whole quantities use plain ToString, and fractional ones use format N, so 1.5 prints as
      // 1,50.
      string temp = item.Quantidade - (int)item.Quantidade < 0.001m ? item.Quantidade.ToString() : item.Quantidade.ToString("N", formatoNumero);
      subTable.AddCell(new PdfPCell(new Paragraph(temp, fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });

      // valUnitario is reused as the gross line amount: ValUnitario, not the promotional price,
      // times quantity, plus retained ICMS and FCP ST, without IPI. For example, 50.00 x 2 + 0 + 0
      // = 100.00. The percentage is then 100 x 7.00 / 100.00 = 7,00, and it is 0 when the gross is
      // zero.
      valUnitario = item.ValUnitario * item.Quantidade + item.ValorIcmsRetido.GetValueOrDefault(0) + item.ValFcpSt.GetValueOrDefault(0);
      decimal porcentagemDesconto = valUnitario != 0m ? 100.00m * valDesconto / valUnitario : 0m;
      porcentagemDesconto = porcentagemDesconto.Arredonda(2);

      subTable.AddCell(new PdfPCell(new Paragraph(configuraImpressao.CkbImprimeDesconto ? porcentagemDesconto.ToString("N", formatoNumero) : " ", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });

      subTable.AddCell(new PdfPCell(new Paragraph(configuraImpressao.CkbImprimeDesconto ? valDesconto.ToString("N", formatoNumero) : " ", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });

      subTable.AddCell(new PdfPCell(new Paragraph(item.ValIcmsComoDesconto.GetValueOrDefault(0).ToString("N", formatoNumero), fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });

      subTable.AddCell(new PdfPCell(new Paragraph(item.ValIpi.GetValueOrDefault(0).ToString("N", formatoNumero), fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });

      // Line total is gross minus shown discount minus ICMS as discount: 100.00 - 7.00 - 3.00 =
      // 90.00. It is computed here rather than taken from ValTotal, which is the value the block
      // totals add up.
      decimal valTotal = valUnitario - valDesconto - item.ValIcmsComoDesconto.GetValueOrDefault(0);
      subTable.AddCell(new PdfPCell(new Paragraph(valTotal.ToString("N", formatoNumero), fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = alturaFonte });

      // A separate description takes a second row: two empty columns, then the description across
      // the remaining eleven. It uses the 8-point font instead of the 7-point one used when the
      // description is inline.
      if (configuraImpressao.CkbImprimeDescrSeparada == true)
      {
        subTable.AddCell(new PdfPCell(new Paragraph(" ", fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 2, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = alturaFonte });

        subTable.AddCell(new PdfPCell(new Paragraph(item.DesItemEstoque, fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 11, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = alturaFonte });
      }

      AlturaDoTexto = AlturaDoTexto + subTable.CalculateHeights();
      return subTable;
    }

    /// <summary>
    /// Builds the sub-total row in seven columns: a wide blank, the "Sub-Total" label, then
    /// retained ICMS (blank unless taxes are printed), discount, ICMS as discount, IPI and grand
    /// total. Each value cell has a top border as its summing line.
    /// </summary>
    private PdfPTable FormataLinhaTotalAtendimento(float largura, string valorIcmsRetido, string vlrDesconto, string valorIcmDesconto, string valorIpi, string valorTotal, bool ckbImprimeImpostos)
    {
      var subTable = new PdfPTable(7);

      subTable.HorizontalAlignment = Element.ALIGN_LEFT;
      subTable.TotalWidth = largura;
      subTable.LockedWidth = true;
      subTable.SetWidths(new float[] { 340, 59, 66, 60, 63, 55, 73 });

      var fonteNormal = new Font();
      fonteNormal.Size = 8f;

      // Thin spacer rows of 2 and 4 points frame the totals, and their heights are included in the
      // table's counted height.
      subTable.AddCell(new PdfPCell(new Paragraph(" ", fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 7, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 2f });
      subTable.AddCell(new PdfPCell(new Paragraph(" ", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph("Sub-Total", fonteNormal)) { Border = PdfPCell.NO_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph(ckbImprimeImpostos ? valorIcmsRetido : " ", fonteNormal)) { Border = PdfPCell.TOP_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph(vlrDesconto, fonteNormal)) { Border = PdfPCell.TOP_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph(valorIcmDesconto, fonteNormal)) { Border = PdfPCell.TOP_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph(valorIpi, fonteNormal)) { Border = PdfPCell.TOP_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph(valorTotal, fonteNormal)) { Border = PdfPCell.TOP_BORDER, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 16f });
      subTable.AddCell(new PdfPCell(new Paragraph(" ", fonteNormal)) { Border = PdfPCell.NO_BORDER, Colspan = 7, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 4f });

      AlturaDoTexto = AlturaDoTexto + subTable.CalculateHeights();

      return subTable;
    }
  }
}
