// Stand-in for the MoreGamers promo SDK (MoreGamers, MG.Enums, MG.Events; not available here): banner() asks
// for one; no banner arrives unless the host or a test calls DeliverBanner, which raises OnBannerReceived.
using System;

namespace MG.Enums {
	public enum BannerSize { Banner, SmartBanner }
}

namespace MG.Events {
	public class EventBannerArgs : EventArgs {
		public string ClickURL;
	}
}

public class MoreGamers {
	public static EventHandler<MG.Events.EventBannerArgs> OnBannerReceived;
	static MoreGamers instance;
	public static MoreGamers Instance { get { return instance ?? (instance = new MoreGamers()); } }

	public void banner(MG.Enums.BannerSize size) { }

	// Hook for the host and tests: the promo service delivers a banner.
	public static void DeliverBanner(string clickUrl) {
		if (OnBannerReceived != null) OnBannerReceived(Instance, new MG.Events.EventBannerArgs { ClickURL = clickUrl });
	}
}
