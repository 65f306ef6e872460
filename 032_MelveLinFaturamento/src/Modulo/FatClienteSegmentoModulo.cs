/*
 * Maintains the rows of FAT_CLIENTE_SEGMENTO, which link a client to its segments, with methods to
 * list, insert, update, delete and check them. Most SQL runs through the inherited DbContext with
 * named parameters and an optional transaction. The existence check instead builds its SQL from
 * the two integers and runs it through Conexao. Setting a default segment and editing a link also
 * write the client's own segment through FatClienteModulo.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Faturamento.Modulo
{
	public class FatClienteSegmentoModulo : BaseModulo
	{
		public FatClienteSegmentoModulo() : this(null)
		{
		}

		public FatClienteSegmentoModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		public List<FatClienteSegmentoModel> ObterListaFatClienteSegmento(int cliente, IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						CLIENTE Cliente,
						SEGMENTO Segmento,
						DES_SEGMENTO DesSegmento
					FROM FAT_CLIENTE_SEGMENTO
                        WHERE 
						CLIENTE = :cliente ";

			return DbContext.ObterLista<FatClienteSegmentoModel>(sql, new { cliente }, transaction);
		}

		/// <summary>
		/// When DesSegmento is null or empty, it is filled from FatSegmentoModulo by segment code
		/// before the insert, so the caller's model is changed in place. The insert runs without a
		/// transaction.
		/// </summary>
		public void PostFatClienteSegmentDescricao(FatClienteSegmentoModel ClienteSegmento)
		{
			if ( string.IsNullOrEmpty( ClienteSegmento.DesSegmento ) ) {
				ClienteSegmento.DesSegmento = new FatSegmentoModulo().RetornaDescricaoSegmento( ClienteSegmento.Segmento );
			}
			PostFatClienteSegment( ClienteSegmento );
		}

		public void PostFatClienteSegment(FatClienteSegmentoModel ClienteSegmento, IDbTransaction dbTransaction = null)
		{
			string sql = @"INSERT INTO FAT_CLIENTE_SEGMENTO ( CLIENTE,  SEGMENTO, DES_SEGMENTO)
                                                      VALUES (:Cliente, :Segmento, :DesSegmento)";

			DbContext.Execute(sql, ClienteSegmento, dbTransaction);

		}

		/// <summary>
		/// The client's segment is set first from identificadorRegistro, which is the key before
		/// the edit, not from registro, and that call takes no transaction. The UPDATE then matches
		/// the old key through the Original parameters of the combined model and may change both
		/// key columns.
		/// </summary>
		public void AlteraRegistroFatClienteSegmento(FatClienteSegmentoModel registro, FatClienteSegmentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			new FatClienteModulo().AtualizaSegmentoFatCliente( identificadorRegistro.Segmento, identificadorRegistro.Cliente );
			string sql = @"UPDATE FAT_CLIENTE_SEGMENTO SET 
						CLIENTE = :Cliente,
						SEGMENTO = :Segmento,
						DES_SEGMENTO = :DesSegmento
					WHERE
						CLIENTE = :OriginalCliente
					AND SEGMENTO = :OriginalSegmento";

			DbContext.Execute(sql, new FatClienteSegmentoUpdateModel(registro, identificadorRegistro), transaction);
		}

		/// <summary>
		/// A request with no answer throws code 208 carrying a yes/no dialog model, so the user's
		/// answer has to come back in PerguntaSegmentoPadrao. Only exactly "S" updates the client's
		/// segment; any other value, such as "N" or "s", throws code 412.
		/// </summary>
		public void DefinirSegmentoPadrao(DefinirSegmentoPadraoRequest request)
		{
			if (string.IsNullOrEmpty(request.PerguntaSegmentoPadrao))
			{
				BeltaroDialogConfirmationModel _model = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Definir esse segmento como padrão?");
				throw new BeltaroException("Operação necessita de confirmação","", null, 208 , "", _model);
			}

			if ( request.PerguntaSegmentoPadrao == "S")
			{
				new FatClienteModulo().AtualizaSegmentoFatCliente( request.Segmento, request.Cliente );
			}
			else
			{
				throw new BeltaroException("Ação não realizada!", null, 412);
			}
		}

		public void ExcluiRegistroFatClienteSegmento(int cliente, int segmento, IDbTransaction transaction = null)
		{
			string sql = @"DELETE FROM FAT_CLIENTE_SEGMENTO WHERE CLIENTE = :Cliente
					AND SEGMENTO = :Segmento";

			DbContext.Execute(sql, new FatClienteSegmentoModel { Cliente = cliente, Segmento = segmento }, transaction);
		}

		public void UpdateFatClienteSegmento(FatClienteSegmentoModel ClienteSegmento, IDbTransaction dbTransaction)
		{
			string sql = @"UPDATE FAT_CLIENTE_SEGMENTO SET SEGMENTO = :Segmento where CLIENTE = :Cliente";

			if(dbTransaction == null) {
				DbContext.Execute(sql, ClienteSegmento);
			} else {
				DbContext.Execute(sql, ClienteSegmento, dbTransaction);
			}

			DbContext.Execute(sql, ClienteSegmento, dbTransaction);
		}

		public bool ClientePossuiSegmento( int Cliente, int Segmento )
		{
			string sql = $"Select count(0) from FAT_CLIENTE_SEGMENTO where CLIENTE = {Cliente} and SEGMENTO = {Segmento}";
			return Conexao.GetInstance().GetScalar<int>( sql ) > 0;
		}
	}
}
