/*
 * Holds the settings for one transfer: source instance address and login, target token and
 * address, medium, database name, the data trees to move, batch limits, and job naming and
 * lifetime. The constructor sets every value, and only JobLifetimeSeconds can change afterwards.
 */
using System.Collections.Generic;
using System.Linq;
namespace Sitecore.Migration.Legacy.Protobuf.Models
{
	[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
	public record GeneralConfiguration
	{
		/// <summary>
		/// These string.Empty defaults are always overwritten, because the constructor assigns
		/// every field without null checks, so a null argument gives a null property.
		/// </summary>
		private readonly string _transferId = string.Empty;
		public string TransferId => _transferId;

		private readonly string _sourceInstanceUrl = string.Empty;
		public string SourceInstanceUrl => _sourceInstanceUrl;

		private readonly string _sourceSitecoreLogin = string.Empty;
		public string SourceSitecoreLogin => _sourceSitecoreLogin;

		private readonly string _sourceSitecorePassword = string.Empty;
		public string SourceSitecorePassword => _sourceSitecorePassword;

		private readonly string _targetAccessToken = string.Empty;
		public string TargetAccessToken => _targetAccessToken;

		private readonly string _targetInstanceUrl = string.Empty;
		public string TargetInstanceUrl => _targetInstanceUrl;

		private readonly string _transferMedium = string.Empty;
		public string TransferMedium => _transferMedium;

		private readonly string _transferSitecoreDatabaseName = string.Empty;
		public string TransferSitecoreDatabaseName => _transferSitecoreDatabaseName;

		/// <summary>
		/// Keeps the caller's sequence itself, so a lazy sequence is enumerated again on each read.
		/// </summary>
		private readonly IEnumerable<DataTree> _transferDataTrees = Enumerable.Empty<DataTree>();
		public IEnumerable<DataTree> TransferDataTrees => _transferDataTrees;

		private readonly int _itemsPerRaif;
		public int ItemsPerRaif => _itemsPerRaif;

		/// <summary>
		/// Stored as given, with no range check, as is ItemsPerRaif.
		/// </summary>
		private readonly long _raifMediaSizeLimit;
		public long RaifMediaSizeLimit => _raifMediaSizeLimit;

		private readonly string _jobNamePrefix = string.Empty;
		public string JobNamePrefix => _jobNamePrefix;

		/// <summary>
		/// This is the only field that is not readonly, so changing it through the setter also
		/// changes the record's equality and hash code.
		/// </summary>
		private int _jobLifetimeSeconds;
		public int JobLifetimeSeconds
		{
			get => _jobLifetimeSeconds;
			set => _jobLifetimeSeconds = value;
		}

		public GeneralConfiguration(string transferId, string sourceInstanceUrl, string sourceSitecoreLogin, string sourceSitecorePassword, string targetAccessToken, string targetInstanceUrl,
			string transferMedium, string transferSitecoreDatabaseName, IEnumerable<DataTree> transferDataTrees, int itemsPerRaif, long raifMediaSizeLimit, string jobNamePrefix, int jobLifetimeInSeconds)
		{
			_transferId = transferId;
			_sourceInstanceUrl = sourceInstanceUrl;
			_sourceSitecoreLogin = sourceSitecoreLogin;
			_sourceSitecorePassword = sourceSitecorePassword;
			_targetAccessToken = targetAccessToken;
			_targetInstanceUrl = targetInstanceUrl;
			_transferMedium = transferMedium;
			_transferSitecoreDatabaseName = transferSitecoreDatabaseName;
			_transferDataTrees = transferDataTrees;
			_itemsPerRaif = itemsPerRaif;
			_raifMediaSizeLimit = raifMediaSizeLimit;
			_jobNamePrefix = jobNamePrefix;
			JobLifetimeSeconds = jobLifetimeInSeconds;
		}
	}
}
