using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Lost sales of parts (PEC_VENDA_PERDIDA): one row per branch, item, day and motive, with
    /// the contact, the department and salesperson of the user and the prices. The motives are
    /// the GER_MOTIVO rows of type P; the parts parameters name the motives the system uses by
    /// itself (item unavailable, price too high).
    /// </summary>
    public class PecVendaPerdidaModulo : BaseModulo
    {
        private const string SelectVendaPerdida = @"SELECT EMPRESA Empresa,
                                                           REVENDA Revenda,
                                                           CONTATO Contato,
                                                           ITEM_ESTOQUE ItemEstoque,
                                                           DTA_VENDA_PERDIDA DtaVendaPerdida,
                                                           MOTIVO Motivo,
                                                           QUANTIDADE Quantidade,
                                                           DEPARTAMENTO Departamento,
                                                           VENDEDOR Vendedor,
                                                           USUARIO Usuario,
                                                           FREQUENCIA_PERDIDA_TOY FrequenciaPerdidaToy,
                                                           PRECO_PUBLICO PrecoPublico,
                                                           PRECO_COMPETITIVO PrecoCompetitivo,
                                                           DESCRICAO Descricao
                                                      FROM PEC_VENDA_PERDIDA";

        public PecVendaPerdidaModulo() : this(null)
        {
        }

        public PecVendaPerdidaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Department and salesperson code of the user in the branch (FAT_VENDEDOR); false when
        /// the user is not a salesperson there.
        /// </summary>
        public static bool AchaDepartamentoVendedor(IdentificadorBaseAtendimentoModel dados, out int departamento, out int vendedor)
        {
            var fatVendedorModulo = new FatVendedorModulo();

            departamento = fatVendedorModulo.ObterDepartamento(dados.Empresa, dados.Revenda, dados.Usuario);
            vendedor = fatVendedorModulo.ObterVendedor(dados.Empresa, dados.Revenda, dados.Usuario) ?? 0;

            return departamento >= 0 && vendedor > 0;
        }

        /// <summary>
        /// Registers the lost sale of the item under the contact, department and salesperson given.
        /// A loss of the same item, day and motive already registered takes the new quantity on
        /// top of its own. False when there is no motive or no quantity to register.
        /// </summary>
        public static bool RegistraVendaPerdida(ParametrosRegistroVendaPerdidaModel dados, long contato, int departamento, int vendedor)
        {
            if (dados.CodigoMotivo <= 0 || dados.Quantidade <= 0)
            {
                return false;
            }

            new PecVendaPerdidaModulo().RegistraVendaPerdida(new PecVendaPerdidaModel
            {
                Empresa = dados.Empresa,
                Revenda = dados.Revenda,
                Contato = Convert.ToInt32(contato),
                ItemEstoque = dados.CodigoEstoque,
                DtaVendaPerdida = (dados.DataProcessamento ?? DateTime.Now).Date,
                Motivo = dados.CodigoMotivo,
                Quantidade = dados.Quantidade,
                Departamento = departamento,
                Vendedor = vendedor,
                Usuario = dados.Usuario,
                PrecoPublico = Convert.ToDecimal(dados.Preco),
                PrecoCompetitivo = Convert.ToDecimal(dados.PrecoCompetitivo ?? dados.Preco),
                Descricao = "VENDA PERDIDA CONSULTA PEÇA"
            });

            return true;
        }

        /// <summary>
        /// Registers the lost sale: a new row, or the quantity added to the row of the same item,
        /// day and motive.
        /// </summary>
        public void RegistraVendaPerdida(PecVendaPerdidaModel vendaPerdida, IDbTransaction transaction = null)
        {
            vendaPerdida.DtaVendaPerdida = vendaPerdida.DtaVendaPerdida.Date;

            var atual = ObterVendaPerdida(vendaPerdida.Empresa, vendaPerdida.Revenda, vendaPerdida.ItemEstoque, vendaPerdida.DtaVendaPerdida, vendaPerdida.Motivo, transaction);
            if (atual == null)
            {
                InsereVendaPerdida(vendaPerdida, transaction);
                return;
            }

            vendaPerdida.Quantidade += atual.Quantidade;
            AtualizaVendaPerdida(vendaPerdida, transaction);
        }

        /// <summary>
        /// The lost sale of the item on the day for the motive; null when there is none.
        /// </summary>
        public PecVendaPerdidaModel ObterVendaPerdida(int empresa, int revenda, int itemEstoque, DateTime data, int motivo, IDbTransaction transaction = null)
        {
            return DbContext.Obter<PecVendaPerdidaModel>(SelectVendaPerdida + @"
                     WHERE EMPRESA = :empresa
                       AND REVENDA = :revenda
                       AND ITEM_ESTOQUE = :itemEstoque
                       AND DTA_VENDA_PERDIDA = :data
                       AND MOTIVO = :motivo", new { empresa, revenda, itemEstoque, data = data.Date, motivo }, transaction);
        }

        public void InsereVendaPerdida(PecVendaPerdidaModel vendaPerdida, IDbTransaction transaction = null)
        {
            DbContext.Execute(@"INSERT INTO PEC_VENDA_PERDIDA (EMPRESA, REVENDA, CONTATO, ITEM_ESTOQUE, DTA_VENDA_PERDIDA, MOTIVO,
                                                               QUANTIDADE, DEPARTAMENTO, VENDEDOR, USUARIO, FREQUENCIA_PERDIDA_TOY,
                                                               PRECO_PUBLICO, PRECO_COMPETITIVO, DESCRICAO)
                                VALUES (:Empresa, :Revenda, :Contato, :ItemEstoque, :DtaVendaPerdida, :Motivo,
                                        :Quantidade, :Departamento, :Vendedor, :Usuario, :FrequenciaPerdidaToy,
                                        :PrecoPublico, :PrecoCompetitivo, :Descricao)", vendaPerdida, transaction);
        }

        /// <summary>
        /// Rewrites the row of the item, day and motive with the values of the model.
        /// </summary>
        public void AtualizaVendaPerdida(PecVendaPerdidaModel vendaPerdida, IDbTransaction transaction = null)
        {
            DbContext.Execute(@"UPDATE PEC_VENDA_PERDIDA SET
                                       CONTATO = :Contato,
                                       QUANTIDADE = :Quantidade,
                                       DEPARTAMENTO = :Departamento,
                                       VENDEDOR = :Vendedor,
                                       USUARIO = :Usuario,
                                       FREQUENCIA_PERDIDA_TOY = :FrequenciaPerdidaToy,
                                       PRECO_PUBLICO = :PrecoPublico,
                                       PRECO_COMPETITIVO = :PrecoCompetitivo,
                                       DESCRICAO = :Descricao
                                 WHERE EMPRESA = :Empresa
                                   AND REVENDA = :Revenda
                                   AND ITEM_ESTOQUE = :ItemEstoque
                                   AND DTA_VENDA_PERDIDA = :DtaVendaPerdida
                                   AND MOTIVO = :Motivo", vendaPerdida, transaction);
        }

        /// <summary>
        /// The active lost-sale motives of the branch (GER_MOTIVO of type P). The motives the parts
        /// parameters name for unavailable item and high price are system motives (S), registered
        /// by themselves when the parameters ask for automatic registration; the others are user
        /// motives (U). tipoMotivo, when given, keeps only the motives of that kind. The
        /// unavailable motive carries a warning when the stock covers the quantity.
        /// </summary>
        public static List<MotivoVendaPerdidaModel> ListaMotivosPerda(int empresa, int revenda, double estoqueDisponivel, int quantidade, string tipoMotivo, PecParametroVendaPerdidaModel parametros)
        {
            var motivos = new PecVendaPerdidaModulo().DbContext.ObterLista<MotivoVendaPerdidaModel>(@"SELECT MOTIVO CodigoMotivo,
                                                                                                               DES_MOTIVO DescricaoMotivo
                                                                                                          FROM GER_MOTIVO
                                                                                                         WHERE EMPRESA = :empresa
                                                                                                           AND REVENDA = :revenda
                                                                                                           AND TIPO_MOTIVO = 'P'
                                                                                                           AND COALESCE(INATIVO_CONSULTAS, 'N') <> 'S'
                                                                                                         ORDER BY MOTIVO", new { empresa, revenda });

            foreach (var motivo in motivos)
            {
                var motivoSistema = parametros != null && (motivo.CodigoMotivo == parametros.MotivoIndisponivel || motivo.CodigoMotivo == parametros.MotivoPrecoElevado);

                motivo.TipoMotivo = motivoSistema ? "S" : "U";
                motivo.RegistroAutomatico = motivoSistema && parametros.RegistroAutoVendaPerdida == "S" ? "S" : "N";

                if (parametros != null && motivo.CodigoMotivo == parametros.MotivoIndisponivel && estoqueDisponivel >= quantidade)
                {
                    motivo.MensagemAlerta = $"O item possui {estoqueDisponivel} unidade(s) disponível(is) em estoque. Confirma o motivo [{motivo.DescricaoMotivo}]?";
                }
            }

            if (!string.IsNullOrWhiteSpace(tipoMotivo))
            {
                motivos = motivos.Where(x => x.TipoMotivo == tipoMotivo.Trim().ToUpper()).ToList();
            }

            return motivos;
        }

        /// <summary>
        /// The lost sales of the item in the branch in the month, with the motive and the login of
        /// the user who registered them.
        /// </summary>
        public static List<PecVendaPerdidaShortModel> ListaVendasPerdidas(int empresa, int revenda, int itemEstoque, int usuario, int ano, int mes)
        {
            var dataInicial = new DateTime(ano, mes, 1);

            return new PecVendaPerdidaModulo().DbContext.ObterLista<PecVendaPerdidaShortModel>(@"SELECT PVP.DTA_VENDA_PERDIDA DataVendaPerdida,
                                                                                                         PVP.QUANTIDADE Quantidade,
                                                                                                         COALESCE(PVP.PRECO_PUBLICO, 0) ValorUnitario,
                                                                                                         PVP.QUANTIDADE * COALESCE(PVP.PRECO_PUBLICO, 0) ValorTotal,
                                                                                                         GM.DES_MOTIVO DescricaoMotivo,
                                                                                                         GU.LOGIN LoginUsuario,
                                                                                                         PVP.CONTATO Contato
                                                                                                    FROM PEC_VENDA_PERDIDA PVP
                                                                                                    LEFT JOIN GER_MOTIVO GM ON (GM.EMPRESA = PVP.EMPRESA AND GM.REVENDA = PVP.REVENDA AND GM.MOTIVO = PVP.MOTIVO)
                                                                                                    LEFT JOIN GER_USUARIO GU ON (GU.USUARIO = PVP.USUARIO)
                                                                                                   WHERE PVP.EMPRESA = :empresa
                                                                                                     AND PVP.REVENDA = :revenda
                                                                                                     AND PVP.ITEM_ESTOQUE = :itemEstoque
                                                                                                     AND PVP.DTA_VENDA_PERDIDA >= :dataInicial
                                                                                                     AND PVP.DTA_VENDA_PERDIDA < :dataFinal
                                                                                                   ORDER BY PVP.DTA_VENDA_PERDIDA", new { empresa, revenda, itemEstoque, dataInicial, dataFinal = dataInicial.AddMonths(1) });
        }

        /// <summary>
        /// Refuses a motive that is not an active lost-sale motive of the branch.
        /// </summary>
        public void VerificaMotivoSelecionado(VerificaMotivoSelecionadoRequest request)
        {
            if (request.Motivo.GetValueOrDefault() <= 0)
            {
                throw new BeltaroException("Informe o motivo da venda perdida.", null, 412);
            }

            var existe = DbContext.ObterScalar<int>(@"SELECT COUNT(*)
                                                        FROM GER_MOTIVO
                                                       WHERE EMPRESA = :Empresa
                                                         AND REVENDA = :Revenda
                                                         AND MOTIVO = :Motivo
                                                         AND TIPO_MOTIVO = 'P'
                                                         AND COALESCE(INATIVO_CONSULTAS, 'N') <> 'S'", new { request.Empresa, request.Revenda, request.Motivo }) > 0;

            if (!existe)
            {
                throw new BeltaroException($"Motivo [{request.Motivo}] não é um motivo de venda perdida ativo da revenda.", null, 412);
            }
        }
    }
}
