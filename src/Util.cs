// シーン全体のリセット通知
public static class Util {

	private static int listenerCount = 0;
	private static int pendingCount = 0;

	public static void RegisterResetListener() {
		listenerCount++;
	}

	// 登録された全リスナーが処理し終えるまでIsResettedはtrue
	public static void Reset() {
		// With 3 registered listeners, IsResetted stays true until SetResetProcessed has been
		// called three times; a second Reset restarts the count.
		pendingCount = listenerCount;
	}

	public static bool IsResetted() {
		return pendingCount > 0;
	}

	public static void SetResetProcessed() {
		pendingCount--;
	}
}
