/// <summary>
/// Extension methods that resize arrays and lists, filling each new slot either with its own fresh
/// T or with one given value, and shuffle an array in place.
/// </summary>
public static class EnumerableUtils {
	public static T[] Resize<T>(this T[] array, int sz) where T : new() {
		// A null array counts as length 0, so every slot gets filled.
		var old = array == null ? 0 : array.Length;
		System.Array.Resize(ref array, sz);
		if (old < sz)
			for(int i = old; i < sz; i++)
				array[i] = new T();
		return array;
	}
	public static T[] Resize<T>(this T[] array, int sz, T c) {
		var old = array == null ? 0 : array.Length;
		System.Array.Resize(ref array, sz);
		if (old < sz)
			for(int i = old; i < sz; i++)
				array[i] = c;
		return array;
	}
	public static System.Collections.Generic.List<T> Resize<T>(this System.Collections.Generic.List<T> list, int sz) where T : new() {
		// Each added slot gets its own new T(), as in the array overload.
		int old = list == null ? 0 : list.Count;
		// Trimming and growth go through the fill overload; the loop then replaces only the
		// appended slots, e.g. growing from 2 to 5 refills indices 2 to 4.
		list = list.Resize(sz, default(T));
		for (int i = old; i < sz; i++)
			list[i] = new T();
		return list;
	}
	public static System.Collections.Generic.List<T> Resize<T>(this System.Collections.Generic.List<T> list, int sz, T c) {
		if (list == null) list = new System.Collections.Generic.List<T>();
		int old = list.Count;
		if (sz < old)
			list.RemoveRange(sz, old - sz);
		else if (sz > old)
			list.AddRange(System.Linq.Enumerable.Repeat(c, sz - old));
		return list;
	}
	public static T[] Shuffle<T>(this T[] array) {
		System.Random rng = new System.Random((int)System.DateTime.Now.Ticks);
		// Fisher–Yates shuffle, working from the last slot down and swapping each with a random
		// index at or below it.
		for (int i = array.Length - 1; i > 0; i--) {
			var r = rng.Next(0, i + 1);
			var temp = array[i];
			array[i] = array[r];
			array[r] = temp;
		}
		return array;
	}
}
