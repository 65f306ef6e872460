/*
 * Reads and writes the lists and settings behind the counter service's tabs. Lost-sale reasons for
 * an item come either straight from the parts-selection module or, once the item is in the
 * service, from the available stock weighed against the quantity the service holds. Cancellation
 * reasons are read from GER_MOTIVO and tagged as system or user reasons by comparing them with the
 * dealer's lost-sale parameters. The contact method is read from and written to CAC_CONTATO, and
 * customer types are queried only when the branch's brand is "HOND". Each method runs its own
 * queries through DbContext and keeps no state between calls.
 */
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Modulos;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Lists and settings the tabs of the counter service screen read (lost-sale reasons, contact method,
    /// customer type).
    /// </summary>
    public partial class AtendimentoBalcaoModulo
    {
        /// <summary>
        /// Lost-sale reasons for an item removed from the service. emSelecao: the item is still in the parts
        /// selection (one unit is weighed against the stock, as SelPecaPaiModulo does); otherwise the quantity the
        /// service holds of the item is.
        /// </summary>
        public List<MotivoVendaPerdidaModel> ListaMotivosVendaPerdida(DadosIdentificacaoPecaModel referencia, bool emSelecao)
        {
            if (emSelecao)
            {
                // While the item is still in selection, the reasons come from SelPecaPaiModulo,
                // and no stock or service quantity is read here.
                return new SelPecaPaiModulo().ListaMotivosVendaPerdida(referencia, referencia.ItemEstoque, null);
            }

            // The reference's origin picks the stock place: when its workshop-availability formula
            // applies, availability is read for "OFICINA", otherwise for "BALCAO".
            string localEstoque = SelPecaPaiOrigemModulo.TestaOrigem(referencia).CalcularDisponivelComFormulaOficina() ? "OFICINA" : "BALCAO";
            // Called with the "DISPONIVEL" operation and a quantity of 0; the value it returns is
            // used as the available stock.
            double estoqueDisponivel = new PecItemRevendaModulo().MovimentaItem(referencia.Empresa, referencia.Revenda, referencia.ItemEstoque,
                                                                                 "DISPONIVEL", localEstoque, 0, null, null);

            // The quantities are summed over every line of the item in the service, because the
            // same item can sit on several lines with different ORDEM values.
            const string sqlQuantidade = @"SELECT SUM(QUANTIDADE)
                                             FROM PEC_PECA_BALCAO
                                            WHERE EMPRESA = :Empresa
                                              AND REVENDA = :Revenda
                                              AND ATENDE_BALCAO = :Contato
                                              AND ITEM_ESTOQUE = :ItemEstoque";
            // SUM over no rows gives NULL, so a service without the item counts as 1 unit. The
            // decimal is truncated when cast to int below, so 2.5 becomes 2.
            decimal quantidade = DbContext.ObterScalar<decimal?>(sqlQuantidade, new { referencia.Empresa, referencia.Revenda, referencia.Contato, referencia.ItemEstoque }) ?? 1;

            return PecVendaPerdidaModulo.ListaMotivosPerda(referencia.Empresa,
                                                           referencia.Revenda,
                                                           estoqueDisponivel,
                                                           (int)quantidade,
                                                           null,
                                                           PecParametroModulo.GetParametroVendaPerdida(referencia.Empresa, referencia.Revenda));
        }

        /// <summary>
        /// Lost-sale reasons (GER_MOTIVO type 'P') offered when a whole counter service is cancelled; exibirInativos
        /// also lists the reasons marked inactive for queries.
        /// </summary>
        public List<MotivoVendaPerdidaModel> ListaMotivosAtendimentoCancelado(IdentificadorBaseAtendimentoModel dadosOrigem, bool exibirInativos)
        {
            string sql = @"SELECT MOTIVO CodigoMotivo,
                                  DES_MOTIVO DescricaoMotivo
                             FROM GER_MOTIVO
                            WHERE EMPRESA = :Empresa
                              AND REVENDA = :Revenda
                              AND TIPO_MOTIVO = 'P'";
            if (!exibirInativos)
            {
                // COALESCE treats a missing flag as 'N', so reasons without the flag stay listed
                // and only those marked 'S' are hidden.
                sql += " AND COALESCE(INATIVO_CONSULTAS, 'N') <> 'S'";
            }
            // The ORDER BY is appended last so that it follows the optional filter.
            sql += " ORDER BY MOTIVO";

            List<MotivoVendaPerdidaModel> motivos = DbContext.ObterLista<MotivoVendaPerdidaModel>(sql, new { dadosOrigem.Empresa, dadosOrigem.Revenda });

            // The parameters are read once for the whole loop. When they are null, no reason is a
            // system reason.
            var parametros = PecParametroModulo.GetParametroVendaPerdida(dadosOrigem.Empresa, dadosOrigem.Revenda);
            foreach (var motivo in motivos)
            {
                // For example, with MotivoIndisponivel 3 and MotivoPrecoElevado 5, reasons 3 and 5
                // get "S" and every other reason gets "U".
                bool motivoSistema = parametros != null && (motivo.CodigoMotivo == parametros.MotivoIndisponivel || motivo.CodigoMotivo == parametros.MotivoPrecoElevado);
                motivo.TipoMotivo = motivoSistema ? "S" : "U";
                // Automatic registration needs both a system reason and RegistroAutoVendaPerdida
                // "S". Because motivoSistema is false when the parameters are null, && stops
                // before parametros is dereferenced.
                motivo.RegistroAutomatico = motivoSistema && parametros.RegistroAutoVendaPerdida == "S" ? "S" : "N";
            }

            return motivos;
        }

        /// <summary>
        /// The contact method of the service (CAC_CONTATO.FORMA_CONTATO) with its description.
        /// </summary>
        public FormaContatoModel GetFormaContato(int empresa, int revenda, long contato)
        {
            // The LEFT JOIN keeps the contact even when its method has no row in
            // CAC_FORMA_CONTATO, leaving the description null.
            const string sql = @"SELECT CC.FORMA_CONTATO FormaContato,
                                        CFC.DES_FORMA_CONTATO DescricaoFormaContato
                                   FROM CAC_CONTATO CC
                                   LEFT JOIN CAC_FORMA_CONTATO CFC ON (CFC.EMPRESA = CC.EMPRESA AND CFC.FORMA_CONTATO = CC.FORMA_CONTATO)
                                  WHERE CC.EMPRESA = :empresa
                                    AND CC.REVENDA = :revenda
                                    AND CC.CONTATO = :contato";

            return DbContext.Obter<FormaContatoModel>(sql, new { empresa, revenda, contato });
        }

        /// <summary>
        /// The company's contact methods (CAC_FORMA_CONTATO).
        /// </summary>
        public List<FormaContatoModel> GetListaFormaContato(int empresa)
        {
            // The list is sorted by description, not by code.
            const string sql = @"SELECT FORMA_CONTATO FormaContato,
                                        DES_FORMA_CONTATO DescricaoFormaContato
                                   FROM CAC_FORMA_CONTATO
                                  WHERE EMPRESA = :empresa
                                  ORDER BY DES_FORMA_CONTATO";

            return DbContext.ObterLista<FormaContatoModel>(sql, new { empresa });
        }

        /// <summary>
        /// Writes the contact method chosen for the service.
        /// </summary>
        public string AlteraFormaContato(AtualizaFormaContatomodel formaContato)
        {
            const string sql = @"UPDATE CAC_CONTATO
                                    SET FORMA_CONTATO = :FormaContato
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND CONTATO = :Contato";

            DbContext.Execute(sql, new { formaContato.FormaContato, formaContato.Empresa, formaContato.Revenda, formaContato.Contato });
            return "Forma de contato alterada com sucesso!";
        }

        /// <summary>
        /// Customer types (GER_MOTIVO type 'J') the confirmation asks for; AbreTipoCliente only for HOND branches
        /// that have such types (as ValidacoesConfirmarAtendimentoModulo.PedeTipoCliente requires them).
        /// </summary>
        public TipoClienteModel InformaTipoCliente(int empresa, int revenda)
        {
            // The list starts empty, so branches of any other brand get an empty list and
            // AbreTipoCliente false.
            List<SelecaoModel> tipos = new List<SelecaoModel>();

            // The brand is taken from a GerRevendaModulo built for this company and branch.
            if (new GerRevendaModulo(empresa, revenda).Marca == "HOND")
            {
                const string sql = @"SELECT MOTIVO Codigo,
                                            DES_MOTIVO Descricao
                                       FROM GER_MOTIVO
                                      WHERE EMPRESA = :empresa
                                        AND REVENDA = :revenda
                                        AND TIPO_MOTIVO = 'J'
                                      ORDER BY MOTIVO";
                tipos = DbContext.ObterLista<SelecaoModel>(sql, new { empresa, revenda });
            }

            // AbreTipoCliente is true only when the "HOND" query returned at least one type.
            return new TipoClienteModel
            {
                AbreTipoCliente = tipos.Any(),
                SelecaoModel = tipos
            };
        }
    }
}
