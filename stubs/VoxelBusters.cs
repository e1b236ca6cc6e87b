/*
 * Stand-in for VoxelBusters' mobile game services (namespaces VoxelBusters.CoreLibrary and
 * VoxelBusters.EssentialKit): the service is not available here, so sign-in ends not signed in
 * and every report fails with an error.
 */
namespace VoxelBusters.CoreLibrary
{
	public class Error
	{
		readonly string m_description;

		public Error(string description)
		{
			m_description = description;
		}

		public override string ToString()
		{
			return m_description;
		}
	}

	public delegate void ErrorCallback(Error error);

	public delegate void EventCallback<TResult>(TResult result, Error error);
}

namespace VoxelBusters.EssentialKit
{
	using VoxelBusters.CoreLibrary;

	public interface ILocalPlayer
	{
	}

	public enum LocalPlayerAuthStatus
	{
		NotAvailable,
		Authenticating,
		Authenticated,
	}

	public class GameServicesAuthStatusChangeResult
	{
		public LocalPlayerAuthStatus AuthStatus { get; internal set; }

		public ILocalPlayer LocalPlayer { get; internal set; }
	}

	public static class GameServices
	{
		const string k_notAvailable = "Game services are not available on this platform.";

		public static event EventCallback<GameServicesAuthStatusChangeResult> OnAuthStatusChange;

		/// <summary>
		/// Always false in this stub, whereas EssentialKit reports whether game services can be
		/// used on the running platform.
		/// </summary>
		public static bool IsAvailable()
		{
			return false;
		}

		public static void Authenticate()
		{
			OnAuthStatusChange?.Invoke(new GameServicesAuthStatusChangeResult { AuthStatus = LocalPlayerAuthStatus.NotAvailable }, new Error(k_notAvailable));
		}

		public static void ReportAchievementProgress(string achievementId, double percentageCompleted, ErrorCallback callback)
		{
			callback?.Invoke(new Error(k_notAvailable));
		}
	}
}
