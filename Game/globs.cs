/*
 * Subclass of Singleton<globs> that prints hello and then "test" at Start.
 */
using UnityEngine;

public class globs : Singleton<globs> {
	
	public string hello = "hello";
	
	public void Start(){
		print(hello);
		test();
	}
	
	public void test(){
		print("test");
	}
}
